/* Stand-in for the calls of Windows' PsAPI that the profiler makes: QueryWorkingSet, GetModuleBaseName and
   GetMappedFileNameW, over the address space model of AddressSpace.h. */
#include "AddressSpace.h"

static int IsTrimmed(void)
{
    const char *trimmed = getenv("NETMEMPROFILER_TRIMMED");
    return trimmed != NULL && strcmp(trimmed, AddressSpacePath()) == 0;
}

/* buffer[0] gets the number of pages; as many as fit follow it, and it fails when not all of them fit. */
int QueryWorkingSet(void *process, uint32_t *buffer, int size)
{
    LoadAddressSpace();
    int count = IsTrimmed() ? 0 : pageCount;
    buffer[0] = count;
    for (int i = 0; i < count && i + 1 < size / 4; i++)
        buffer[i + 1] = pages[i];
    return count < size / 4;
}

static Region *FindNamedRegion(void *address, int kind)
{
    LoadAddressSpace();
    Region *region = FindRegion((uint32_t)(uintptr_t)address);
    return region != NULL && region->kind == kind && region->name[0] != 0 ? region : NULL;
}

int GetModuleBaseName(void *process, void *module, char *name, int size)
{
    Region *region = FindNamedRegion(module, KIND_IMAGE);
    if (region == NULL || size <= 0)
        return 0;
    snprintf(name, size, "%s", region->name);
    return strlen(name);
}

int GetMappedFileNameW(void *process, void *address, uint16_t *name, int size)
{
    Region *region = FindNamedRegion(address, KIND_MAPPED);
    int length = 0;
    if (region == NULL)
        return 0;
    for (; region->name[length] != 0 && length < size - 1; length++)
        name[length] = (unsigned char)region->name[length];
    name[length] = 0;
    return length;
}
