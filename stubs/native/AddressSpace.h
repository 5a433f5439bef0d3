/* The model of one 32-bit Windows process address space that the Kernel32 and PsAPI stand-ins share. It is read
   from the text file that the environment variable NETMEMPROFILER_ADDRESS_SPACE names (without it the space is
   empty), with one line a region or a run of resident pages:
     region BASE SIZE PROTECT KIND [NAME]   committed memory; KIND is private, image or mapped; NAME the module or file
     resident BASE PAGES SHARECOUNT         pages in the working set; SHARECOUNT 0 is private, 1 shareable, 2+ shared
   Numbers may be hex (0x...). Everything lies below 0x7FFF0000. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

#define MAX_USER_ADDRESS 0x7FFF0000u
#define MAX_REGIONS 1024
#define MAX_PAGES 0x80000
#define KIND_PRIVATE 0
#define KIND_IMAGE 1
#define KIND_MAPPED 2

typedef struct { uint32_t base; uint32_t size; uint32_t protect; int kind; char name[256]; } Region;

static Region regions[MAX_REGIONS];
static int regionCount;
static uint32_t pages[MAX_PAGES];
static int pageCount;
static char loadedPath[1024];

static const char *AddressSpacePath(void)
{
    const char *path = getenv("NETMEMPROFILER_ADDRESS_SPACE");
    return path != NULL ? path : "";
}

static void LoadAddressSpace(void)
{
    const char *path = AddressSpacePath();
    if (strcmp(path, loadedPath) == 0 && path[0] != 0)
        return;
    strncpy(loadedPath, path, sizeof loadedPath - 1);
    regionCount = 0;
    pageCount = 0;

    FILE *file = fopen(path, "r");
    if (file == NULL)
        return;

    char line[512];
    while (fgets(line, sizeof line, file) != NULL)
    {
        char word[16], kind[16];
        long base, size, protect, count, share;
        Region *region = &regions[regionCount];
        if (sscanf(line, "%15s", word) != 1)
            continue;
        if (strcmp(word, "region") == 0 && regionCount < MAX_REGIONS &&
            sscanf(line, "%*s %li %li %li %15s %255s", &base, &size, &protect, kind, region->name) >= 4)
        {
            region->base = base;
            region->size = size;
            region->protect = protect;
            region->kind = strcmp(kind, "image") == 0 ? KIND_IMAGE : strcmp(kind, "mapped") == 0 ? KIND_MAPPED : KIND_PRIVATE;
            if (sscanf(line, "%*s %*s %*s %*s %*s %255s", region->name) != 1)
                region->name[0] = 0;
            regionCount++;
        }
        else if (strcmp(word, "resident") == 0 && sscanf(line, "%*s %li %li %li", &base, &count, &share) == 3)
        {
            /* A working-set entry: the page address, the share count in bits 5-7 and the shared bit 0x100. */
            uint32_t attributes = share > 0 ? 0x100u | ((uint32_t)(share > 7 ? 7 : share) << 5) : 0;
            for (int i = 0; i < count && pageCount < MAX_PAGES; i++)
                pages[pageCount++] = ((uint32_t)base + i * 0x1000u) | attributes;
        }
    }
    fclose(file);
}

static Region *FindRegion(uint32_t address)
{
    for (int i = 0; i < regionCount; i++)
        if (address >= regions[i].base && address - regions[i].base < regions[i].size)
            return &regions[i];
    return NULL;
}
