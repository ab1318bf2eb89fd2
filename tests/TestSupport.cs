using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Memory for the code under test comes from the stand-in heap, as the program's does.</summary>
internal static unsafe class Heap
{
    internal static T* New<T>(int size = 0) where T : unmanaged
    {
        return (T*)Module1.@new((uint)(size > 0 ? size : sizeof(T)));
    }

    internal static char* Text(string s)
    {
        char* p = (char*)Module1.@new((uint)(s.Length * 2 + 2));
        for (int i = 0; i < s.Length; i++)
        {
            p[i] = s[i];
        }
        return p;
    }

    internal static int Field(void* obj, int offset)
    {
        return *(int*)((byte*)obj + offset);
    }
}
