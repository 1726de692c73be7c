/*
 * Treats the 4-byte struct as a shared pointer: CopyFrom copies it and atomically increments the
 * int 8 bytes past it, and Release passes a nonzero pointer to Module1.go, then zeroes it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct _bstr_t
{
    [SpecialName]
    public unsafe static void CopyFrom(_bstr_t* s, _bstr_t* t)
    {
        int num = *(int*)t;
        *(int*)s = num;
        if (num != 0)
        {
            Module1.InterlockedIncrement(num + 8);
        }
    }

    [SpecialName]
    public unsafe static void Release(_bstr_t* s)
    {
        uint num = (uint)(*(int*)s);
        if (num != 0u)
        {
            Module1.go(num);
            *(int*)s = 0;
        }
    }
}
