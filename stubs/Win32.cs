// Stand-in for the Win32 API that the program calls (user32, gdi32, kernel32, advapi32): a table of
// windows with their IDs, parents, text, style, rects, fonts, timers, combo-box items and trackbar
// position; menus, fonts and DC colours in tables; an in-memory registry; real INI and file calls.
// Handles are small positive integers; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Imitates the Win32 calls the program makes. Windows, menus, fonts, DC colours, modules and
/// registry keys are kept in static tables and named by small integer handles. Slot 0 of each
/// handle list is null, so no real handle is 0. INI writes and file copies use real files, and
/// nothing is drawn.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HWND__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HMENU__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HINSTANCE__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HKEY__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HDC__ { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct tagRECT { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct tagMSG { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct tagNMHDR { }
[StructLayout(LayoutKind.Sequential, Size = 92)] internal struct tagLOGFONTW { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _SYSTEMTIME { }

internal unsafe partial class Module1
{
    private sealed class Window
    {
        internal int Id, Parent, Style, Font, Position, Selection = -1, Left, Top, Right, Bottom;
        internal string Text = "";
        internal bool Visible = true, Enabled = true;
        internal readonly HashSet<uint> Timers = new HashSet<uint>();
        internal readonly List<string> Items = new List<string>();
    }

    private sealed class RegKey
    {
        internal readonly Dictionary<string, RegKey> Keys = new Dictionary<string, RegKey>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, byte[]> Values = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
    }

    private static readonly List<Window> windows = new List<Window> { null };
    private static readonly List<List<int>> menus = new List<List<int>> { null };
    private static readonly List<byte[]> fonts = new List<byte[]> { null };
    private static readonly Dictionary<uint, uint[]> dcColors = new Dictionary<uint, uint[]>();
    private static readonly Dictionary<string, int> modules = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<int, RegKey> regKeys = new Dictionary<int, RegKey>();
    private static readonly HashSet<int> keysDown = new HashSet<int>();
    private static readonly Dictionary<int, string> printedWindows = new Dictionary<int, string>();
    private static int currentCursor, nextRegKey = 1;

    internal const int HKEY_CURRENT_USER = unchecked((int)0x80000001);

    private static Window Wnd(int hWnd)
    {
        return hWnd > 0 && hWnd < windows.Count ? windows[hWnd] : null;
    }

    private static string Str(char* s)
    {
        return s == null ? null : new string(s);
    }

    /// <summary>Creates a window under the parent (0 for a top-level one) and returns its handle.</summary>
    internal static int CreateWindowStub(int hWndParent, int nID)
    {
        windows.Add(new Window { Parent = hWndParent, Id = nID });
        return windows.Count - 1;
    }

    /// <summary>Stands in for the keyboard: marks a virtual key as held or released.</summary>
    internal static void SetKeyDown(int nVirtKey, bool down)
    {
        if (down)
        {
            keysDown.Add(nVirtKey);
        }
        else
        {
            keysDown.Remove(nVirtKey);
        }
    }

    internal static int GetDlgItem(int hDlg, int nID)
    {
        for (int h = 1; h < windows.Count; h++)
        {
            if (windows[h].Parent == hDlg && windows[h].Id == nID)
            {
                return h;
            }
        }
        return 0;
    }

    /// <summary>
    /// Prints each window under the parent, indented by depth (handle, ID, visible, enabled, rect,
    /// text), leaving out the windows that have not changed since they were last printed.
    /// </summary>
    internal static void PrintWindowTree(int hWndParent, int depth)
    {
        for (int h = 1; h < windows.Count; h++)
        {
            Window w = windows[h];
            if (w.Parent == hWndParent)
            {
                string line = string.Format("{0}#{1} id={2} visible={3} enabled={4} rect=({5},{6},{7},{8}) text=\"{9}\"", new string(' ', depth * 2), h, w.Id, w.Visible ? 1 : 0, w.Enabled ? 1 : 0, w.Left, w.Top, w.Right, w.Bottom, w.Text);
                if (!printedWindows.TryGetValue(h, out string last) || last != line)
                {
                    Console.WriteLine(line);
                    printedWindows[h] = line;
                }
                PrintWindowTree(h, depth + 1);
            }
        }
    }

    internal static int GetClientRect(int hWnd, tagRECT* lpRect)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        SetRect(lpRect, 0, 0, w.Right - w.Left, w.Bottom - w.Top);
        return 1;
    }

    /// <summary>
    /// Returns the coordinates exactly as MoveWindow stored them, so a child's rect stays relative
    /// to its parent, unlike Win32, which reports screen coordinates.
    /// </summary>
    internal static int GetWindowRect(int hWnd, tagRECT* lpRect)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        SetRect(lpRect, w.Left, w.Top, w.Right, w.Bottom);
        return 1;
    }

    /// <summary>
    /// Only the stored rect changes; bRepaint is ignored and no WM_MOVE or WM_SIZE is sent, whereas
    /// Win32 sends these to the window.
    /// </summary>
    internal static int MoveWindow(int hWnd, int x, int y, int nWidth, int nHeight, int bRepaint)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        w.Left = x;
        w.Top = y;
        w.Right = x + nWidth;
        w.Bottom = y + nHeight;
        return 1;
    }

    /// <summary>SW_HIDE (0) hides; every other command shows. Returns whether it was visible.</summary>
    internal static int ShowWindow(int hWnd, int nCmdShow)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        bool was = w.Visible;
        w.Visible = nCmdShow != 0;
        return was ? 1 : 0;
    }

    /// <summary>Returns nonzero when the window was disabled before.</summary>
    internal static int EnableWindow(int hWnd, int bEnable)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        bool wasDisabled = !w.Enabled;
        w.Enabled = bEnable != 0;
        return wasDisabled ? 1 : 0;
    }

    /// <summary>A window counts as visible only when it and all its parents are shown.</summary>
    internal static int IsWindowVisible(int hWnd)
    {
        for (Window w = Wnd(hWnd); w != null; w = Wnd(w.Parent))
        {
            if (!w.Visible)
            {
                return 0;
            }
            if (w.Parent == 0)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>WS_MINIMIZE in the style.</summary>
    internal static int IsIconic(int hWnd)
    {
        Window w = Wnd(hWnd);
        return w != null && (w.Style & 0x20000000) != 0 ? 1 : 0;
    }

    internal static HWND__* GetParent(int hWnd)
    {
        Window w = Wnd(hWnd);
        return (HWND__*)(w == null ? 0 : w.Parent);
    }

    internal static int SetWindowTextW(int hWnd, char* lpString)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        w.Text = Str(lpString) ?? "";
        return 1;
    }

    /// <summary>
    /// The interval and callback are ignored and the timer never fires, unlike Win32, which posts
    /// WM_TIMER or calls the callback each time the interval elapses.
    /// </summary>
    internal static uint SetTimer(int hWnd, uint nIDEvent, uint uElapse, void* lpTimerFunc)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        w.Timers.Add(nIDEvent);
        return nIDEvent;
    }

    internal static int KillTimer(int hWnd, uint uIDEvent)
    {
        Window w = Wnd(hWnd);
        return w != null && w.Timers.Remove(uIDEvent) ? 1 : 0;
    }

    /// <summary>The high bit (0x8000) is set while the key is held.</summary>
    internal static short GetKeyState(int nVirtKey)
    {
        // The low bit, which Win32 sets while a toggle key such as Caps Lock is on, is never set
        // here.
        return (short)(keysDown.Contains(nVirtKey) ? unchecked((short)0x8000) : 0);
    }

    /// <summary>Only GWL_STYLE (-16) is kept.</summary>
    internal static int GetWindowLongW(int hWnd, int nIndex)
    {
        Window w = Wnd(hWnd);
        return w != null && nIndex == -16 ? w.Style : 0;
    }

    internal static int SetWindowLongW(int hWnd, int nIndex, int dwNewLong)
    {
        Window w = Wnd(hWnd);
        if (w == null || nIndex != -16)
        {
            return 0;
        }
        int old = w.Style;
        w.Style = dwNewLong;
        return old;
    }

    internal static int SetCursor(int hCursor)
    {
        int old = currentCursor;
        currentCursor = hCursor;
        return old;
    }

    /// <summary>A menu loaded here has no template items, so it starts with no submenus.</summary>
    internal static HMENU__* LoadMenuW(HINSTANCE__* hInstance, ushort nIDResource)
    {
        if (hInstance == null)
        {
            return null;
        }
        menus.Add(new List<int>());
        return (HMENU__*)(menus.Count - 1);
    }

    internal static HMENU__* GetSubMenu(int hMenu, int nPos)
    {
        if (hMenu <= 0 || hMenu >= menus.Count || menus[hMenu] == null || nPos < 0 || nPos >= menus[hMenu].Count)
        {
            return null;
        }
        return (HMENU__*)menus[hMenu][nPos];
    }

    internal static int DestroyMenu(uint hMenu)
    {
        if (hMenu == 0 || hMenu >= menus.Count || menus[(int)hMenu] == null)
        {
            return 0;
        }
        menus[(int)hMenu] = null;
        return 1;
    }

    internal static int SetRect(tagRECT* lprc, int xLeft, int yTop, int xRight, int yBottom)
    {
        int* r = (int*)lprc;
        r[0] = xLeft;
        r[1] = yTop;
        r[2] = xRight;
        r[3] = yBottom;
        return 1;
    }

    internal static int OffsetRect(tagRECT* lprc, int dx, int dy)
    {
        int* r = (int*)lprc;
        return SetRect(lprc, r[0] + dx, r[1] + dy, r[2] + dx, r[3] + dy);
    }

    internal static int IsRectEmpty(tagRECT* lprc)
    {
        int* r = (int*)lprc;
        return r[2] <= r[0] || r[3] <= r[1] ? 1 : 0;
    }

    internal static int CreateFontIndirectW(tagLOGFONTW* lplf)
    {
        byte[] logFont = new byte[92];
        Marshal.Copy((IntPtr)lplf, logFont, 0, 92);
        fonts.Add(logFont);
        return fonts.Count - 1;
    }

    /// <summary>Copies at most the LOGFONTW of a font handle; 0 for an unknown handle.</summary>
    internal static int GetObjectW(int h, int c, void* pv)
    {
        if (h <= 0 || h >= fonts.Count)
        {
            return 0;
        }
        int n = Math.Min(c, 92);
        Marshal.Copy(fonts[h], 0, (IntPtr)pv, n);
        return n;
    }

    internal static int GetObjectW(void* h, int c, void* pv)
    {
        return GetObjectW((int)(nint)h, c, pv);
    }

    /// <summary>A DC starts with a white brush and a black pen; each setter returns the old colour.</summary>
    private static uint SetDCColor(uint hdc, int which, uint color)
    {
        if (!dcColors.TryGetValue(hdc, out uint[] colors))
        {
            dcColors[hdc] = colors = new uint[] { 0xFFFFFFu, 0u };
        }
        uint old = colors[which];
        colors[which] = color;
        return old;
    }

    internal static uint SetDCBrushColor(uint hdc, uint color)
    {
        return SetDCColor(hdc, 0, color);
    }

    internal static uint SetDCPenColor(uint hdc, uint color)
    {
        return SetDCColor(hdc, 1, color);
    }

    internal static int SendMessageW(int hWnd, uint Msg, uint wParam, char* lParam)
    {
        return SendMessage(hWnd, Msg, wParam, 0, Str(lParam));
    }

    internal static int SendMessageW(int hWnd, uint Msg, uint wParam, int lParam)
    {
        return SendMessage(hWnd, Msg, wParam, lParam, null);
    }

    internal static int SendMessageW(int hWnd, uint Msg, void* wParam, int lParam)
    {
        return SendMessage(hWnd, Msg, (uint)(nint)wParam, lParam, null);
    }

    /// <summary>
    /// Combo-box messages work on the window's item list: CB_FINDSTRING and CB_SELECTSTRING are
    /// case-insensitive prefix searches that start after wParam and wrap around; CB_ERR is -1.
    /// </summary>
    private static int SendMessage(int hWnd, uint Msg, uint wParam, int lParam, string text)
    {
        Window w = Wnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        switch (Msg)
        {
            case 48: // WM_SETFONT
                w.Font = (int)wParam;
                return 0;
            case 49: // WM_GETFONT
                return w.Font;
            case 323: // CB_ADDSTRING
                w.Items.Add(text ?? "");
                return w.Items.Count - 1;
            case 330: // CB_INSERTSTRING
                if ((int)wParam == -1)
                {
                    wParam = (uint)w.Items.Count;
                }
                if (wParam > (uint)w.Items.Count)
                {
                    return -1;
                }
                w.Items.Insert((int)wParam, text ?? "");
                return (int)wParam;
            case 332: // CB_FINDSTRING
            case 333: // CB_SELECTSTRING
                int count = w.Items.Count;
                int start = (int)wParam < 0 || (int)wParam >= count ? -1 : (int)wParam;
                for (int i = 1; i <= count; i++)
                {
                    int index = (start + i) % count;
                    if (w.Items[index].StartsWith(text ?? "", StringComparison.OrdinalIgnoreCase))
                    {
                        if (Msg == 333)
                        {
                            w.Selection = index;
                        }
                        return index;
                    }
                }
                return -1;
            case 334: // CB_SETCURSEL
                w.Selection = (int)wParam >= 0 && (int)wParam < w.Items.Count ? (int)wParam : -1;
                return w.Selection;
            case 1024: // TBM_GETPOS
                return w.Position;
            // The position is stored as given, without the clamping to the trackbar's range that
            // the common control applies.
            case 1029: // TBM_SETPOS
                w.Position = lParam;
                return 0;
        }
        return 0;
    }

    internal static int CopyFileW(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists)
    {
        try
        {
            File.Copy(Str(lpExistingFileName), Str(lpNewFileName), bFailIfExists == 0);
            return 1;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// FORMAT_MESSAGE_FROM_SYSTEM (0x1000): the system's text for the error code, copied into the
    /// buffer with its terminator; returns the characters written, or 0.
    /// </summary>
    internal static uint FormatMessageW(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
    {
        // lpSource, the language and Arguments are ignored, and FORMAT_MESSAGE_ALLOCATE_BUFFER is
        // not honoured: text goes into lpBuffer itself, where Win32 would store a pointer to a
        // buffer it allocates.
        if ((dwFlags & 0x1000) == 0 || lpBuffer == null)
        {
            return 0;
        }
        string text = new System.ComponentModel.Win32Exception((int)dwMessageId).Message + "\r\n";
        // Mono names a number that it has no text for "mono-io-layer-error (N)"; the system has none.
        if (text.Length >= nSize || text.StartsWith("mono-io-layer-error"))
        {
            return 0;
        }
        for (int i = 0; i < text.Length; i++)
        {
            lpBuffer[i] = text[i];
        }
        lpBuffer[text.Length] = '\0';
        return (uint)text.Length;
    }

    internal static void* GetCurrentProcess()
    {
        return (void*)-1;
    }

    internal static int TerminateProcess(void* hProcess, uint uExitCode)
    {
        // hProcess is ignored and the running process ends, whereas Win32 ends whichever process
        // the handle names.
        Console.Out.Flush();
        Environment.Exit((int)uExitCode);
        return 1;
    }

    internal static void Sleep(uint dwMilliseconds)
    {
        Thread.Sleep((int)dwMilliseconds);
    }

    /// <summary>The program itself is module 1; other modules are known once loaded.</summary>
    internal static HINSTANCE__* GetModuleHandleW(char* lpModuleName)
    {
        if (lpModuleName == null)
        {
            return (HINSTANCE__*)1;
        }
        return modules.TryGetValue(new string(lpModuleName), out int h) ? (HINSTANCE__*)h : null;
    }

    /// <summary>Loads a module whose file exists, by path or beside the program.</summary>
    internal static HINSTANCE__* LoadLibraryW(char* lpLibFileName)
    {
        string name = Str(lpLibFileName);
        // No code is loaded, and only the given path and the program folder are checked, unlike
        // Win32, which also searches the system folders and PATH.
        if (name == null || !(File.Exists(name) || File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name))))
        {
            return null;
        }
        if (!modules.TryGetValue(name, out int h))
        {
            modules[name] = h = modules.Count + 2;
        }
        return (HINSTANCE__*)h;
    }

    internal static int lstrlenW(char* lpString)
    {
        int n = 0;
        if (lpString != null)
        {
            while (lpString[n] != '\0')
            {
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// Writes "entry=value" under "[section]" in the INI file; a null entry removes the section,
    /// a null value the entry.
    /// </summary>
    internal static int WritePrivateProfileStringW(char* lpAppName, char* lpKeyName, char* lpString, int lpFileName)
    {
        string section = Str(lpAppName), entry = Str(lpKeyName), value = Str(lpString), file = Str((char*)lpFileName);
        if (section == null || file == null)
        {
            return 0;
        }
        try
        {
            // A file name without a folder resolves against the current directory here, whereas
            // Win32 looks for it in the Windows directory.
            List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
            int start = lines.FindIndex(l => l.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
            int end = start < 0 ? lines.Count : lines.FindIndex(start + 1, l => l.TrimStart().StartsWith("["));
            if (end < 0)
            {
                end = lines.Count;
            }
            if (entry == null)
            {
                if (start >= 0)
                {
                    lines.RemoveRange(start, end - start);
                }
            }
            else
            {
                int at = start < 0 ? -1 : lines.FindIndex(start + 1, end - start - 1, l => l.Split('=')[0].Trim().Equals(entry, StringComparison.OrdinalIgnoreCase));
                if (at >= 0)
                {
                    lines.RemoveAt(at);
                    end--;
                }
                if (value != null)
                {
                    if (start < 0)
                    {
                        lines.Add("[" + section + "]");
                        end = lines.Count;
                    }
                    lines.Insert(at >= 0 ? at : end, entry + "=" + value);
                }
            }
            File.WriteAllLines(file, lines.ToArray());
            return 1;
        }
        catch (IOException)
        {
            return 0;
        }
    }

    private static RegKey Key(HKEY__* hKey)
    {
        int h = (int)(nint)hKey;
        // HKEY_CURRENT_USER is the only predefined root known here; other roots such as
        // HKEY_LOCAL_MACHINE give ERROR_INVALID_HANDLE (6), though Win32 accepts them.
        if (h == HKEY_CURRENT_USER && !regKeys.ContainsKey(h))
        {
            regKeys[h] = new RegKey();
        }
        return regKeys.TryGetValue(h, out RegKey key) ? key : null;
    }

    /// <summary>Opens the subkey, creating it when missing. 0 is ERROR_SUCCESS, 6 an invalid handle.</summary>
    internal static int RegCreateKeyW(HKEY__* hKey, char* lpSubKey, HKEY__** phkResult)
    {
        RegKey key = Key(hKey);
        if (key == null)
        {
            return 6;
        }
        foreach (string part in (Str(lpSubKey) ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (!key.Keys.TryGetValue(part, out RegKey sub))
            {
                key.Keys[part] = sub = new RegKey();
            }
            key = sub;
        }
        regKeys[nextRegKey] = key;
        *phkResult = (HKEY__*)nextRegKey++;
        return 0;
    }

    /// <summary>A key that still has subkeys is not deleted (5, access denied); 2 is not found.</summary>
    internal static int RegDeleteKeyW(HKEY__* hKey, char* lpSubKey)
    {
        RegKey key = Key(hKey);
        if (key == null)
        {
            return 6;
        }
        string[] path = (Str(lpSubKey) ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        string name = path.Length > 0 ? path[path.Length - 1] : "";
        for (int i = 0; i < path.Length - 1; i++)
        {
            if (!key.Keys.TryGetValue(path[i], out key))
            {
                return 2;
            }
        }
        if (!key.Keys.TryGetValue(name, out RegKey sub))
        {
            return 2;
        }
        if (sub.Keys.Count > 0)
        {
            return 5;
        }
        key.Keys.Remove(name);
        return 0;
    }

    internal static int RegDeleteValueW(HKEY__* hKey, char* lpValueName)
    {
        RegKey key = Key(hKey);
        if (key == null)
        {
            return 6;
        }
        return key.Values.Remove(Str(lpValueName) ?? "") ? 0 : 2;
    }

    internal static int RegSetValueExW(HKEY__* hKey, char* lpValueName, uint Reserved, uint dwType, byte* lpData, uint cbData)
    {
        RegKey key = Key(hKey);
        if (key == null)
        {
            return 6;
        }
        // Only the bytes are kept; dwType is dropped, while Win32 stores it with the value.
        byte[] data = new byte[cbData];
        Marshal.Copy((IntPtr)lpData, data, 0, (int)cbData);
        key.Values[Str(lpValueName) ?? ""] = data;
        return 0;
    }

    internal static int RegCloseKey(HKEY__* hKey)
    {
        int h = (int)(nint)hKey;
        return h == HKEY_CURRENT_USER || regKeys.Remove(h) ? 0 : 6;
    }

    internal static int RegCloseKey(uint hKey)
    {
        return RegCloseKey((HKEY__*)(int)hKey);
    }
}
