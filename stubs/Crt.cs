// Stand-in for the C runtime that the 32-bit program links: operator new/delete on one heap
// region mapped below 2 GiB (the program keeps every pointer in 4 bytes), memcpy_s, ceil,
// _atexit_m, the unwind helper that deletes a half-built object, and InterlockedDecrement.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    private const long HeapSize = 512L << 20;
    private static readonly object heapLock = new object();
    private static byte* heapNext, heapEnd;
    private static readonly Dictionary<uint, Stack<IntPtr>> freeBlocks = new Dictionary<uint, Stack<IntPtr>>();

    /// <summary>
    /// Blocks are 8-byte aligned with their size in the 4 bytes before them; freed blocks are kept
    /// per size, zeroed and handed out again.
    /// </summary>
    internal static void* @new(uint nSize)
    {
        uint size = (nSize + 11u) & ~7u;
        lock (heapLock)
        {
            if (heapNext == null)
            {
                bool x64 = RuntimeInformation.ProcessArchitecture == Architecture.X64;
                // PROT_READ|PROT_WRITE; MAP_PRIVATE|MAP_ANONYMOUS|MAP_NORESERVE, plus MAP_32BIT on x86_64.
                IntPtr region = mmap(x64 ? IntPtr.Zero : new IntPtr(0x10000000), new UIntPtr((ulong)HeapSize), 3, 0x4022 | (x64 ? 0x40 : 0), -1, IntPtr.Zero);
                if (region == new IntPtr(-1) || (long)region + HeapSize > 0x7FFFFFFF)
                {
                    throw new OutOfMemoryException("no heap region below 2 GiB");
                }
                heapNext = (byte*)region + 8;
                heapEnd = (byte*)region + HeapSize;
            }
            if (freeBlocks.TryGetValue(size, out Stack<IntPtr> blocks) && blocks.Count > 0)
            {
                byte* reused = (byte*)blocks.Pop();
                Clear(reused, size - 4);
                return reused;
            }
            if (heapNext + size > heapEnd)
            {
                return null;
            }
            byte* block = heapNext;
            *(uint*)(block - 4) = size;
            heapNext += size;
            return block;
        }
    }

    internal static void delete(void* p)
    {
        if (p == null)
        {
            return;
        }
        lock (heapLock)
        {
            uint size = *(uint*)((byte*)p - 4);
            if (!freeBlocks.TryGetValue(size, out Stack<IntPtr> blocks))
            {
                freeBlocks[size] = blocks = new Stack<IntPtr>();
            }
            blocks.Push((IntPtr)p);
        }
    }

    /// <summary>
    /// 0 on success; 22 (EINVAL) for a null buffer, 34 (ERANGE) when the count does not fit. The
    /// destination is cleared on either error when it exists.
    /// </summary>
    internal static int memcpy_s(void* dest, uint destSize, void* src, uint count)
    {
        if (count == 0)
        {
            return 0;
        }
        if (dest == null)
        {
            return 22;
        }
        if (src == null || destSize < count)
        {
            Clear(dest, destSize);
            return src == null ? 22 : 34;
        }
        Buffer.MemoryCopy(src, dest, destSize, count);
        return 0;
    }

    private static void Clear(void* p, uint count)
    {
        for (uint i = 0; i < count; i++)
        {
            ((byte*)p)[i] = 0;
        }
    }

    internal static double ceil(double x)
    {
        return Math.Ceiling(x);
    }

    internal static int _atexit_m(delegate*<void> func)
    {
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => func();
        return 0;
    }

    internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> dtor, void* obj)
    {
        dtor(obj);
    }

    internal static int InterlockedDecrement(int* addend)
    {
        return Interlocked.Decrement(ref *addend);
    }
}
