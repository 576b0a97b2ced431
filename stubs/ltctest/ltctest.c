/*
 * Stand-in for LTCReaderTest.exe, the LTC reader's interactive setup utility that Setup's
 * "Set LTC Input" button runs and waits for. No reader can be attached here, so it says so and
 * exits at once (the program ignores its exit code).
 */
#include <stdio.h>

int main(void)
{
    puts("LTC Reader Test: no LTC reader is attached.");
    return 0;
}
