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

    /// <summary>The window's rect as left, top, right, bottom.</summary>
    internal static int[] Rect(int hWnd)
    {
        int* r = New<int>(16);
        Module1.GetWindowRect(hWnd, (tagRECT*)r);
        return new[] { r[0], r[1], r[2], r[3] };
    }

    /// <summary>A MSG with its message at +4 and wParam at +8.</summary>
    internal static tagMSG* Msg(int message, int wParam)
    {
        int* m = New<int>(28);
        m[1] = message;
        m[2] = wParam;
        return (tagMSG*)m;
    }
}
