/* Stand-in for the calls of Windows' Kernel32 that the profiler makes on a process's memory: VirtualQueryEx and
   SetProcessWorkingSetSize, over the address space model of AddressSpace.h. */
#include "AddressSpace.h"

#define MEM_COMMIT 0x1000
#define MEM_FREE 0x10000
#define MEM_PRIVATE 0x20000
#define MEM_MAPPED 0x40000
#define MEM_IMAGE 0x1000000

typedef struct
{
    void *BaseAddress;
    void *AllocationBase;
    uint32_t AllocationProtect;
    size_t RegionSize;
    uint32_t State;
    uint32_t Protect;
    uint32_t Type;
} MEMORY_BASIC_INFORMATION;

int VirtualQueryEx(void *process, uint32_t address, MEMORY_BASIC_INFORMATION *info, uint32_t length)
{
    if (address >= MAX_USER_ADDRESS)
        return 0;
    LoadAddressSpace();

    memset(info, 0, sizeof *info);
    Region *region = FindRegion(address);
    if (region != NULL)
    {
        info->BaseAddress = info->AllocationBase = (void *)(uintptr_t)region->base;
        info->RegionSize = region->size;
        info->AllocationProtect = info->Protect = region->protect;
        info->State = MEM_COMMIT;
        info->Type = region->kind == KIND_IMAGE ? MEM_IMAGE : region->kind == KIND_MAPPED ? MEM_MAPPED : MEM_PRIVATE;
        return sizeof *info;
    }

    /* Free memory, up to the next region. */
    uint32_t start = address & ~0xFFFu, end = MAX_USER_ADDRESS;
    for (int i = 0; i < regionCount; i++)
        if (regions[i].base > start && regions[i].base < end)
            end = regions[i].base;
    info->BaseAddress = info->AllocationBase = (void *)(uintptr_t)start;
    info->RegionSize = end - start;
    info->State = MEM_FREE;
    return sizeof *info;
}

/* Minimum and maximum of -1 remove every page from the working set. */
int SetProcessWorkingSetSize(void *process, intptr_t minimumSize, intptr_t maximumSize)
{
    if (minimumSize == -1 && maximumSize == -1)
        setenv("NETMEMPROFILER_TRIMMED", AddressSpacePath(), 1);
    return 1;
}
