/* Stand-in for kernel32.dll's CloseHandle, for the HID handles of the other stand-ins, which hold
 * nothing to free. */
int CloseHandle(void *handle)
{
    return handle != 0;
}
