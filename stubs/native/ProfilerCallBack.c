/* Stand-in for the product's in-process profiler DLL, whose source is not here. Its InitializeProfiler is the
   evaluation check: this stand-in always refuses, answering 0 (the evaluation is over). Never make it pass.
   The exe's config maps the decorated name _InitializeProfiler@4 to this name. */
#include <stdint.h>

int InitializeProfiler(int64_t *evaluationEnd)
{
    *evaluationEnd = 0;
    return 0;
}
