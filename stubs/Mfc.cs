// Stand-in for MFC and ATL as the program uses them: window objects bound to the stand-in window
// table (m_hWnd at +32), DDX_Control, dialog creation, CString (4 bytes pointing at its characters),
// CArchive on a growing byte buffer, runtime classes, message maps, the list/array/map template
// members on MFC's layouts, and the AfxThrow* functions as .NET exceptions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CObject { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct CRuntimeClass { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct AFX_MSGMAP { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct AFX_MODULE_STATE { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CDataExchange { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CDumpContext { }
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct CArchive { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CFile { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CStdioFile { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CWnd { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CComboBox { }
[StructLayout(LayoutKind.Sequential, Size = 480)] internal struct CDialog { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CDC { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CGdiObject { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CFont { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CMenu { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CRect { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CPoint { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CSize { }
[StructLayout(LayoutKind.Sequential, Size = 176)] internal struct CWinApp { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct COleVariant { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct __POSITION { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CObList { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CArray { }
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CList
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct aa { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ao { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CComBSTR { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CRegKey { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct oc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct COleDateTimeSpan { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct COleDateTime
    {
        internal enum DateTimeStatus { error = -1, valid = 0, invalid = 1, @null = 2 }
    }
}

namespace msclr.interop.details
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct od { }
}

internal unsafe partial class Module1
{
    private static readonly Dictionary<int, int> windowObjects = new Dictionary<int, int>();
    private static readonly Dictionary<string, int> staticBlocks = new Dictionary<string, int>();
    private static AFX_MODULE_STATE* moduleState;
    private static char* emptyString;

    internal static void AfxThrowInvalidArgException()
    {
        throw new ArgumentException("CInvalidArgException");
    }

    internal static void AfxThrowMemoryException()
    {
        throw new OutOfMemoryException("CMemoryException");
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COMException("COleException", sc);
    }

    /// <summary>The cause (3 is CArchiveException::endOfFile) is the exception's HResult.</summary>
    internal static void AfxThrowArchiveException(int cause, int lpszArchiveName)
    {
        throw new IOException("CArchiveException cause " + cause, cause);
    }

    internal static AFX_MODULE_STATE* AfxGetModuleState()
    {
        if (moduleState == null)
        {
            moduleState = (AFX_MODULE_STATE*)@new(8);
        }
        return moduleState;
    }

    internal static HINSTANCE__* AfxFindResourceHandle(int lpszName, int lpszType)
    {
        return GetModuleHandleW(null);
    }

    /// <summary>Prints the text; the user is taken to answer IDOK (1).</summary>
    internal static int AfxMessageBox(char* lpszText, uint nType, uint nIDHelp)
    {
        Console.WriteLine("[message] " + Str(lpszText));
        return 1;
    }

    /// <summary>A block of static data made once per name, such as a runtime class or a map.</summary>
    private static void* StaticBlock(string name, uint size)
    {
        if (!staticBlocks.TryGetValue(name, out int block))
        {
            staticBlocks[name] = block = (int)@new(size);
        }
        return (void*)block;
    }

    /// <summary>CRuntimeClass: class name (narrow) at +0, base class at +16.</summary>
    internal static CRuntimeClass* RuntimeClass(string name, CRuntimeClass* baseClass)
    {
        byte* rc = (byte*)StaticBlock("class " + name, (uint)(24 + name.Length + 1));
        if (*(int*)rc == 0)
        {
            for (int i = 0; i < name.Length; i++)
            {
                rc[24 + i] = (byte)name[i];
            }
            *(int*)rc = (int)(rc + 24);
            *(int*)(rc + 16) = (int)baseClass;
        }
        return (CRuntimeClass*)rc;
    }

    /// <summary>A class's static AFX_MSGMAP: base map at +0, an empty entry table at +4.</summary>
    internal static AFX_MSGMAP* MessageMap(AFX_MSGMAP* baseMap, [CallerMemberName] string name = null)
    {
        int* map = (int*)StaticBlock("map " + name, 8);
        if (map[1] == 0)
        {
            map[0] = (int)baseMap;
            map[1] = (int)@new(24);
        }
        return (AFX_MSGMAP*)map;
    }

    internal static AFX_MSGMAP* WndMessageMap()
    {
        return MessageMap(null);
    }

    internal static AFX_MSGMAP* DialogMessageMap()
    {
        return MessageMap(WndMessageMap());
    }

    internal static CRuntimeClass* fmo()
    {
        return RuntimeClass("CStdioFile", RuntimeClass("CFile", null));
    }

    internal static CRuntimeClass* fzr()
    {
        return RuntimeClass("CDialog", RuntimeClass("CWnd", null));
    }

    /// <summary>Creates the window of a CWnd under the parent's window and binds the two.</summary>
    internal static int WndCreate(CWnd* wnd, CWnd* parent, int nID)
    {
        int hWnd = CreateWindowStub(parent == null ? 0 : *(int*)((byte*)parent + 32), nID);
        *(int*)((byte*)wnd + 32) = hWnd;
        windowObjects[hWnd] = (int)wnd;
        return hWnd;
    }

    /// <summary>CDataExchange: save-and-validate flag at +0, the dialog at +4.</summary>
    internal static CDataExchange* DataExchange(CWnd* pDlgWnd, int bSaveAndValidate)
    {
        int* pDX = (int*)@new(8);
        pDX[0] = bSaveAndValidate;
        pDX[1] = (int)pDlgWnd;
        return (CDataExchange*)pDX;
    }

    /// <summary>
    /// Binds the dialog's child with that ID to the control once. With no dialog template here, a
    /// child that does not exist yet is created.
    /// </summary>
    internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
    {
        if (*(int*)((byte*)rControl + 32) != 0)
        {
            return;
        }
        CWnd* dialog = (CWnd*)*(int*)((byte*)pDX + 4);
        int hWndDlg = *(int*)((byte*)dialog + 32);
        int hWndCtrl = GetDlgItem(hWndDlg, nIDC);
        if (hWndCtrl == 0)
        {
            WndCreate(rControl, dialog, nIDC);
            return;
        }
        *(int*)((byte*)rControl + 32) = hWndCtrl;
        windowObjects[hWndCtrl] = (int)rControl;
    }

    /// <summary>CDialog::Create: the dialog's window, under the parent, with the template ID.</summary>
    internal static int DialogCreateFromTemplateName(CDialog* self, ushort nIDTemplate, CWnd* pParentWnd)
    {
        return WndCreate((CWnd*)self, pParentWnd, nIDTemplate) != 0 ? 1 : 0;
    }

    internal static int DialogPreTranslateMessage(CDialog* self, tagMSG* pMsg)
    {
        return 0;
    }

    /// <summary>CWnd::FromHandle: the bound object, or a temporary one for a window without.</summary>
    internal static CWnd* gbc(HWND__* hWnd)
    {
        int h = (int)(nint)hWnd;
        if (h == 0)
        {
            return null;
        }
        if (!windowObjects.TryGetValue(h, out int wnd))
        {
            windowObjects[h] = wnd = (int)@new(116);
            *(int*)(wnd + 32) = h;
        }
        return (CWnd*)wnd;
    }

    internal static int fnn(CWnd* self, int bEnable)
    {
        return EnableWindow(*(int*)((byte*)self + 32), bEnable);
    }

    internal static void fnm(CWnd* self, char* lpszString)
    {
        SetWindowTextW(*(int*)((byte*)self + 32), lpszString);
    }

    internal static int foy(CWnd* self, int nCmdShow)
    {
        return ShowWindow(*(int*)((byte*)self + 32), nCmdShow);
    }

    internal static CWnd* fox(CWnd* self, int nID)
    {
        return gbc((HWND__*)GetDlgItem(*(int*)((byte*)self + 32), nID));
    }

    internal static void WndMoveWindow(CWnd* self, int x, int y, int nWidth, int nHeight, int bRepaint)
    {
        MoveWindow(*(int*)((byte*)self + 32), x, y, nWidth, nHeight, bRepaint);
    }

    /// <summary>CWnd::Default: the current message gets no handling of its own here.</summary>
    internal static int fqf(CWnd* self)
    {
        return 0;
    }

    internal static void fqb(CWnd* self, CWnd* pOldWnd)
    {
    }

    internal static int fqn(CWnd* self, uint wParam, int lParam, int* pResult)
    {
        return 0;
    }

    /// <summary>CDialog::OnCancel's EndDialog: the dialog is hidden.</summary>
    internal static void DialogOnCancel(CWnd* self)
    {
        foy(self, 0);
    }

    internal static CMenu* MenuFromHandle(HMENU__* hMenu)
    {
        if (hMenu == null)
        {
            return null;
        }
        CMenu* menu = (CMenu*)@new(8);
        MenuAttach(menu, hMenu);
        return menu;
    }

    internal static int MenuAttach(CMenu* self, HMENU__* hMenu)
    {
        if (hMenu == null)
        {
            return 0;
        }
        *(int*)((byte*)self + 4) = (int)(nint)hMenu;
        return 1;
    }

    internal static int GdiObjectAttach(CGdiObject* self, void* hObject)
    {
        if (hObject == null)
        {
            return 0;
        }
        *(int*)((byte*)self + 4) = (int)(nint)hObject;
        return 1;
    }

    internal static CGdiObject* GdiObjectFromHandle(int hObject)
    {
        if (hObject == 0)
        {
            return null;
        }
        CGdiObject* obj = (CGdiObject*)@new(8);
        GdiObjectAttach(obj, (void*)hObject);
        return obj;
    }

    internal static void StdioFileClose(CStdioFile* self)
    {
        *(int*)((byte*)self + 4) = -1;
    }

    /// <summary>COleVariant = LPCTSTR: the old value is cleared, then a VT_BSTR copy is held.</summary>
    internal static void OleVariantAssign(COleVariant* self, char* lpszSrc)
    {
        VariantClear((tagVARIANT*)self);
        *(ushort*)self = 8;
        *(int*)((byte*)self + 8) = (int)SysAllocString(lpszSrc);
    }

    /// <summary>CString's text; an empty CString gives "".</summary>
    internal static char* fmf(ATL.ao* self)
    {
        if (*(int*)self != 0)
        {
            return (char*)*(int*)self;
        }
        if (emptyString == null)
        {
            emptyString = (char*)@new(2);
        }
        return emptyString;
    }

    internal static char* fmn(ATL.ao* self)
    {
        return fmf(self);
    }

    internal static void fmk(ATL.aa* self, char* psz)
    {
        int n = lstrlenW(psz);
        char* text = (char*)@new((uint)(n * 2 + 2));
        Buffer.MemoryCopy(psz, text, n * 2, n * 2);
        fmq(self);
        *(int*)self = (int)text;
    }

    internal static void fmq(ATL.aa* self)
    {
        delete((void*)*(int*)self);
        *(int*)self = 0;
    }

    /// <summary>Ordinal comparison: negative, 0 or positive.</summary>
    internal static int flm(ATL.aa* self, char* psz)
    {
        return Math.Sign(string.CompareOrdinal(new string(fmf((ATL.ao*)self)), Str(psz) ?? ""));
    }

    internal static void fmp(int p)
    {
        delete((void*)p);
    }

    internal static void fmp(uint p)
    {
        delete((void*)p);
    }

    /// <summary>Frees a CPlex chain: each block starts with the next block's address.</summary>
    internal static void fld(int pBlocks)
    {
        while (pBlocks != 0)
        {
            int next = *(int*)pBlocks;
            delete((void*)pBlocks);
            pBlocks = next;
        }
    }

    /// <summary>
    /// CArchive::Write. Past the mode at +24 the stand-in keeps its buffer at +28, the bytes
    /// written at +32, the capacity at +36 and the read position at +40.
    /// </summary>
    internal static void fkz(CArchive* ar, void* lpBuf, uint nMax)
    {
        int* a = (int*)ar;
        if (a[8] + nMax > a[9])
        {
            uint capacity = Math.Max((uint)a[9] * 2, (uint)a[8] + nMax + 64);
            byte* buffer = (byte*)@new(capacity);
            Buffer.MemoryCopy((void*)a[7], buffer, capacity, a[8]);
            delete((void*)a[7]);
            a[7] = (int)buffer;
            a[9] = (int)capacity;
        }
        Buffer.MemoryCopy(lpBuf, (byte*)a[7] + a[8], nMax, nMax);
        a[8] += (int)nMax;
    }

    /// <summary>CArchive::Read: returns the bytes it could read, fewer at the end of the data.</summary>
    internal static uint fky(CArchive* ar, void* lpBuf, uint nMax)
    {
        int* a = (int*)ar;
        uint n = Math.Min(nMax, (uint)(a[8] - a[10]));
        Buffer.MemoryCopy((byte*)a[7] + a[10], lpBuf, nMax, n);
        a[10] += (int)n;
        return n;
    }

    /// <summary>CArchive::WriteCount: a WORD below 0xFFFF, else 0xFFFF and a DWORD.</summary>
    internal static void flc(CArchive* ar, uint dwCount)
    {
        ushort word = (ushort)Math.Min(dwCount, 0xFFFFu);
        fkz(ar, &word, 2);
        if (word == 0xFFFF)
        {
            fkz(ar, &dwCount, 4);
        }
    }

    internal static uint flb(CArchive* ar)
    {
        ushort word = 0;
        uint count = 0;
        if (fky(ar, &word, 2) != 2 || (word == 0xFFFF && fky(ar, &count, 4) != 4))
        {
            AfxThrowArchiveException(3, 0);
        }
        return word == 0xFFFF ? count : word;
    }

    /// <summary>
    /// CArray::SetSize on MFC's layout (data +4, size +8, capacity +12, grow-by +16); new
    /// elements are zero.
    /// </summary>
    private static void ArraySetSize(void* array, int nNewSize, int nGrowBy, uint elementSize)
    {
        int* a = (int*)array;
        if (nNewSize < 0)
        {
            AfxThrowInvalidArgException();
        }
        if (nGrowBy >= 0)
        {
            a[4] = nGrowBy;
        }
        if (nNewSize > a[3])
        {
            byte* data = (byte*)@new((uint)nNewSize * elementSize);
            Buffer.MemoryCopy((void*)a[1], data, nNewSize * elementSize, a[2] * elementSize);
            delete((void*)a[1]);
            a[1] = (int)data;
            a[3] = nNewSize;
        }
        else
        {
            for (uint i = (uint)a[2] * elementSize; i < nNewSize * elementSize; i++)
            {
                ((byte*)a[1])[i] = 0;
            }
        }
        a[2] = nNewSize;
    }

    internal static void ArraySetSize(CArray* self, int nNewSize, int nGrowBy)
    {
        ArraySetSize(self, nNewSize, nGrowBy, 8);
    }

    internal static void ArraySetSize(CSortedStringArray* self, int nNewSize, int nGrowBy)
    {
        ArraySetSize(self, nNewSize, nGrowBy, 4);
    }

    /// <summary>
    /// CList::AddTail on MFC's layout (head +4, tail +8, count +12, free list +16, blocks +20,
    /// block size +24); nodes (next, prev, data at +8) come from blocks on the chain at +20.
    /// </summary>
    private static __POSITION* ListAddTail(void* list, int value)
    {
        int* l = (int*)list;
        if (l[4] == 0)
        {
            int perBlock = l[6] > 0 ? l[6] : 10;
            int* block = (int*)@new((uint)(4 + perBlock * 12));
            block[0] = l[5];
            l[5] = (int)block;
            for (int i = perBlock - 1; i >= 0; i--)
            {
                int* free = block + 1 + i * 3;
                free[0] = l[4];
                l[4] = (int)free;
            }
        }
        int* node = (int*)l[4];
        l[4] = node[0];
        node[0] = 0;
        node[1] = l[2];
        node[2] = value;
        if (l[2] != 0)
        {
            *(int*)l[2] = (int)node;
        }
        else
        {
            l[1] = (int)node;
        }
        l[2] = (int)node;
        l[3]++;
        return (__POSITION*)node;
    }

    internal static __POSITION* ListAddTail(mh* self, CWnd* newElement)
    {
        return ListAddTail(self, (int)newElement);
    }

    internal static __POSITION* ListAddTail(ob* self, ST_CDayNightNode* newElement)
    {
        return ListAddTail(self, (int)newElement);
    }

    /// <summary>CList::RemoveAll, as the program's own instantiation ListRemoveAll does it.</summary>
    internal static void ListRemoveAll(kn* self)
    {
        ListRemoveAll((ia*)self);
    }

    /// <summary>
    /// CMap::operator[] on MFC's layout (hash table +4, its size +8, count +12); an association
    /// is next, hash, key, value. A missing key is added with a zero value.
    /// </summary>
    private static void* MapAt(void* map, int key, bool textKey)
    {
        int* m = (int*)map;
        string text = textKey ? Str((char*)key) : null;
        uint hash = textKey ? (uint)text.GetHashCode() : (uint)key >> 4;
        if (m[1] == 0)
        {
            m[2] = m[2] > 0 ? m[2] : 17;
            m[1] = (int)@new((uint)m[2] * 4);
        }
        int* bucket = (int*)m[1] + hash % (uint)m[2];
        for (int* assoc = (int*)*bucket; assoc != null; assoc = (int*)assoc[0])
        {
            if (textKey ? Str((char*)assoc[2]) == text : assoc[2] == key)
            {
                return assoc + 3;
            }
        }
        int* added = (int*)@new(16);
        added[0] = *bucket;
        added[1] = (int)hash;
        added[2] = key;
        *bucket = (int)added;
        m[3]++;
        return added + 3;
    }

    internal static int* MapOperatorIndex(jw* self, char* key)
    {
        return (int*)MapAt(self, (int)key, true);
    }

    internal static bool* MapOperatorIndex(ae* self, int key)
    {
        return (bool*)MapAt(self, key, false);
    }

    internal static int* MapOperatorIndex(ki* self, int key)
    {
        return (int*)MapAt(self, key, false);
    }
}
