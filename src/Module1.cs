/*
 * Implements members of MFC and ATL classes, several dialogs and custom grid controls as static
 * functions that take the object as a raw self pointer and read its fields at fixed byte offsets.
 * The offsets assume one 32-bit layout: window handles at 32, GDI and menu handles at 4, list
 * heads at 4 with the block chain at 20. Changing a class layout means updating every matching
 * offset here. The Serialize* helpers share one scheme: bit 0 of the archive mode word picks
 * storing or loading, and arrays move in chunks whose byte count stays below 2^31. SQLite data
 * adapters and data sets are reached through GCHandle values kept as 32-bit integers, which must
 * be allocated, assigned, read and freed in that order.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	internal static unsafe CRuntimeClass* GetIniFileBaseClass()
	{
		return fmo();
	}

	/// <summary>
	/// Sections are freed before the file is touched. The stdio close runs only when the handle
	/// word at offset 4 is not -1, so a handle value of -1 skips the close entirely.
	/// </summary>
	internal static unsafe void IniFileClose(CIniFile* self)
	{
		IniFileFreeSections(self);
		if (*(int*)((nint)self + 4) != -1)
		{
			StdioFileClose((CStdioFile*)self);
		}
	}

	/// <summary>
	/// Destroys every section object held by the list embedded at offset 44, then resets that
	/// list's bookkeeping. The destroy pass must come first: once the head field is zeroed, the
	/// sections can no longer be reached.
	/// </summary>
	internal static unsafe void IniFileFreeSections(CIniFile* self)
	{
		// Offset 48 is the head field (offset 4) of the list object at 44, which is the same head
		// the reset below clears.
		__POSITION* position = (__POSITION*)*(int*)((nint)self + 48);
		if (position != null)
		{
			do
			{
				__POSITION* node = position;
				// The next link is read before the section is released. Only the section at node+8
				// is destructed and deleted; the node itself stays until the block reset below.
				position = (__POSITION*)*(int*)position;
				CIniFile.CIniSection* section = (CIniFile.CIniSection*)*(int*)((nint)node + 8);
				// A null section pointer in a node is skipped, so an empty slot does not fault.
				if (section != null)
				{
					IniSectionDestruct(section);
					delete(section);
				}
			}
			while (position != null);
		}
		am.CNode* keyNode = (am.CNode*)*(int*)((nint)self + 44 + 4);
		if (keyNode != null)
		{
			do
			{
				keyNode = (am.CNode*)*(int*)keyNode;
			}
			while (keyNode != null);
		}
		*(int*)((nint)self + 44 + 12) = 0;
		*(int*)((nint)self + 44 + 16) = 0;
		*(int*)((nint)self + 44 + 8) = 0;
		*(int*)((nint)self + 44 + 4) = 0;
		// The head, tail, count and offset-16 fields were zeroed above. The block chain at offset
		// 20 is then passed to fld and cleared, so every node address taken earlier is stale after
		// this call.
		fld(*(int*)((nint)self + 44 + 20));
		*(int*)((nint)self + 44 + 20) = 0;
	}

	/// <summary>
	/// Transfers nCount raw 4-byte key pointers through the archive; only the pointer values move,
	/// not the keys they point to. It uses the same chunked scheme as the other Serialize* helpers.
	/// </summary>
	internal static unsafe void SerializeIniKeys(CArchive* ar, CIniFile.CIniSection.CIniKey** pElements, int nCount)
	{
		// A null array is accepted only when nCount is 0; a null array with a nonzero count throws
		// before any transfer.
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		// Bit 0 of the archive mode word at offset 24 is MFC's load bit. When it is clear, the
		// archive is storing and the elements go to fkz.
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			CIniFile.CIniSection.CIniKey** writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					// The cap 536870911 elements × 4 bytes = 2147483644 bytes keeps each byte
					// count below 2^31. For example, 600,000,000 elements go as 536,870,911 and
					// then 63,129,089.
					if (writeRemaining < 536870911u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 536870911u;
					}
					fkz(ar, writeCursor, writeChunk * 4u);
					writeRemaining -= writeChunk;
					// The cursor advances by the bytes just handed over, so the next chunk starts
					// right after them.
					writeCursor = (CIniFile.CIniSection.CIniKey**)((int)(writeChunk * 4u) + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		CIniFile.CIniSection.CIniKey** readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 536870911u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 536870911u;
			}
			uint readBytes = readChunk * 4u;
			// A short read means the archive ran out of data. It throws an archive exception with
			// cause 3 instead of leaving part of the array unfilled.
			if (fky(ar, readCursor, readBytes) != readBytes)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (CIniFile.CIniSection.CIniKey**)((int)(readChunk * 4u) + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	internal static unsafe void ObjectSerialize(CObject* self, CArchive* ar)
	{
	}

	internal static unsafe void ObjectAssertValid(CObject* self)
	{
	}

	internal static unsafe void ObjectDump(CObject* self, CDumpContext* dc)
	{
	}

	/// <summary>
	/// flm returns 0 on a match, so equality is true exactly when it returns 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringEquals(ATL.aa* str1, char* psz2)
	{
		return flm(str1, psz2) == 0;
	}

	internal static unsafe void* ObjectNew(uint nSize)
	{
		return @new(nSize);
	}

	internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
	{
		return FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
	}

	internal static unsafe void ObjectDelete(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// This is the inverse of the char* StringEquals: it returns true whenever flm returns anything
	/// but 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringNotEquals(ATL.aa* str1, char* psz2)
	{
		int result;
		if (((flm(str1, psz2) == 0) ? 1 : 0) != 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return ((uint)result != 0) ? true : false;
	}

	internal static unsafe CRuntimeClass* GetDlgDomainAddBaseClass()
	{
		return fnv();
	}

	/// <summary>
	/// Binds dialog control IDs 1036, 1000 and 1001 to the control objects embedded at offsets 480,
	/// 596 and 712.
	/// </summary>
	internal static unsafe void DlgDomainAddDoDataExchange(CDlgDomainAdd* self, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1036, (CWnd*)((nint)self + 480));
		DDX_Control(pDX, 1000, (CWnd*)((nint)self + 596));
		DDX_Control(pDX, 1001, (CWnd*)((nint)self + 712));
	}

	internal static unsafe AFX_MSGMAP* DlgDomainAddGetMessageMap(CDlgDomainAdd* self)
	{
		return DlgDomainAddMessageMap();
	}

	/// <summary>
	/// Base dialog initialization runs first, so the child controls exist before they are given
	/// text.
	/// </summary>
	internal static unsafe int DlgDomainAddOnInitDialog(CDlgDomainAdd* self)
	{
		BCGPDialogOnInitDialog((CBCGPDialog*)self);
		// Only when the byte at 828 equals 1 are the three controls filled from the strings at
		// 832, 836 and 840. The control at 480 is also passed to fnn with 0 first.
		if (*(byte*)((nint)self + 828) == 1)
		{
			CDlgDomainAdd* control = (CDlgDomainAdd*)((nint)self + 480);
			fnn((CWnd*)control, 0);
			fnm((CWnd*)control, fmf((ATL.ao*)((nint)self + 832)));
			fnm((CWnd*)((nint)self + 596), fmf((ATL.ao*)((nint)self + 836)));
			fnm((CWnd*)((nint)self + 712), fmf((ATL.ao*)((nint)self + 840)));
		}
		// Returning 1 tells MFC to let the system set the initial focus.
		return 1;
	}

	/// <summary>
	/// The four ints are stored left, top, right, bottom at offsets 0, 4, 8 and 12, which is the
	/// tagRECT layout. That shared layout is why RectOperatorLPRECT can return the same pointer.
	/// </summary>
	internal static unsafe CRect* RectConstruct(CRect* c, int l, int t, int r, int b)
	{
		*(int*)c = l;
		*(int*)((nint)c + 4) = t;
		*(int*)((nint)c + 8) = r;
		*(int*)((nint)c + 12) = b;
		return c;
	}

	internal static unsafe tagRECT* RectOperatorLPRECT(CRect* self)
	{
		return (tagRECT*)self;
	}

	internal static unsafe void WndGetClientRect(CWnd* self, tagRECT* lpRect)
	{
		GetClientRect(*(int*)((nint)self + 32), lpRect);
	}

	internal static unsafe CRect* RectConstruct(CRect* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		*(int*)((nint)self + 12) = 0;
		return self;
	}

	/// <summary>
	/// Precondition: *rPosition must point at a live node. The node's first field is its next link,
	/// which replaces *rPosition, and the element returned lies 8 bytes into the node. A null next
	/// link ends the walk.
	/// </summary>
	internal static unsafe ATL.COleDateTime* ListGetNext(ag* self, __POSITION** rPosition)
	{
		ag.CNode* node = (ag.CNode*)*(int*)rPosition;
		*(int*)rPosition = *(int*)node;
		return (ATL.COleDateTime*)((nint)node + 8);
	}

	/// <summary>
	/// The list head at offset 4 serves directly as the first position; it is null for an empty
	/// list.
	/// </summary>
	internal static unsafe __POSITION* ListGetHeadPosition(ag* self)
	{
		return (__POSITION*)*(int*)((nint)self + 4);
	}

	/// <summary>
	/// Each element is 12 bytes: an 8-byte double followed by a 4-byte status, matching
	/// OleDateTimeConstruct. The cap 178956970 × 12 = 2147483640 keeps every chunk's byte count
	/// below 2^31.
	/// </summary>
	internal static unsafe void SerializeOleDateTimes(CArchive* ar, ATL.COleDateTime* pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			ATL.COleDateTime* writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					if (writeRemaining < 178956970u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 178956970u;
					}
					uint writeBytes = writeChunk * 12u;
					fkz(ar, writeCursor, writeBytes);
					writeRemaining -= writeChunk;
					writeCursor = (ATL.COleDateTime*)((int)writeBytes + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		ATL.COleDateTime* readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 178956970u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 178956970u;
			}
			uint readBytes = readChunk * 12u;
			uint expected = readBytes;
			if (fky(ar, readCursor, expected) != expected)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (ATL.COleDateTime*)((int)readBytes + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	/// <summary>
	/// Zero date value with status 0, the valid status; OleDateTimeLessThan compares only values
	/// whose status is 0.
	/// </summary>
	internal static unsafe ATL.COleDateTime* OleDateTimeConstruct(ATL.COleDateTime* self)
	{
		*(double*)self = 0.0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringEquals(ATL.aa* str1, ATL.aa* str2)
	{
		return flm(str1, fmf((ATL.ao*)str2)) == 0;
	}

	/// <summary>
	/// The value and status are zeroed first, so the object is defined even when the conversion
	/// fails.
	/// </summary>
	internal static unsafe ATL.COleDateTime* OleDateTimeConstruct(ATL.COleDateTime* self, _SYSTEMTIME* systimeSrc)
	{
		*(double*)self = 0.0;
		*(int*)((nint)self + 8) = 0;
		int statusValue;
		// A zero return from the conversion means failure. The status becomes 1 (invalid) in that
		// case and 0 (valid) otherwise.
		if (AtlConvertSystemTimeToVariantTime(systimeSrc, (double*)self) == 0)
		{
			statusValue = 1;
		}
		else
		{
			statusValue = 0;
		}
		ATL.COleDateTime.DateTimeStatus status = (ATL.COleDateTime.DateTimeStatus)statusValue;
		*(int*)((nint)self + 8) = (int)status;
		return self;
	}

	/// <summary>
	/// Returns its argument unchanged, since wide OLE strings and the target strings are both
	/// char*.
	/// </summary>
	internal static unsafe char* OLE2T(char* lp)
	{
		return lp;
	}

	internal static unsafe void WndDoDataExchange(CWnd* self, CDataExchange* pDX)
	{
	}

	/// <summary>
	/// Both WndDisable and WndEnable pass the window handle at offset 32 straight to EnableWindow,
	/// with 0 or 1 as the enable flag.
	/// </summary>
	internal static unsafe void WndDisable(CWnd* self)
	{
		EnableWindow(*(int*)((nint)self + 32), 0);
	}

	internal static unsafe void WndEnable(CWnd* self)
	{
		EnableWindow(*(int*)((nint)self + 32), 1);
	}

	internal static unsafe ATL.aa* ListGetNext(af* self, __POSITION** rPosition)
	{
		af.CNode* node = (af.CNode*)*(int*)rPosition;
		*(int*)rPosition = *(int*)node;
		return (ATL.aa*)((nint)node + 8);
	}

	internal static unsafe __POSITION* ListGetHeadPosition(af* self)
	{
		return (__POSITION*)*(int*)((nint)self + 4);
	}

	/// <summary>
	/// Unlike the ia overload, each string element at node+8 is passed to fmq before the
	/// bookkeeping is reset, so every element gets per-item cleanup.
	/// </summary>
	internal static unsafe void ListRemoveAll(af* self)
	{
		af.CNode* node = (af.CNode*)*(int*)((nint)self + 4);
		if (node != null)
		{
			do
			{
				// The next link is read after fmq runs, which relies on fmq leaving the node's
				// first field intact.
				fmq((ATL.aa*)((nint)node + 8));
				node = (af.CNode*)*(int*)node;
			}
			while (node != null);
		}
		*(int*)((nint)self + 12) = 0;
		*(int*)((nint)self + 16) = 0;
		*(int*)((nint)self + 8) = 0;
		*(int*)((nint)self + 4) = 0;
		// The block chain at 20 is passed to fld and then cleared, after which any position
		// obtained from this list is stale.
		fld(*(int*)((nint)self + 20));
		*(int*)((nint)self + 20) = 0;
	}

	/// <summary>
	/// One specific HRESULT is routed to the MFC memory exception; every other value becomes an OLE
	/// exception carrying hr.
	/// </summary>
	internal static void AtlThrow(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	internal static unsafe CRuntimeClass* GetDlgEmailSettingsBaseClass()
	{
		return fnv();
	}

	internal static unsafe void DlgEmailSettingsDoDataExchange(CDlgEmailSettings* self, CDataExchange* pDX)
	{
		// Binds control IDs 1008 and 1000 to the control objects embedded at offsets 484 and 600.
		DDX_Control(pDX, 1008, (CWnd*)((nint)self + 484));
		DDX_Control(pDX, 1000, (CWnd*)((nint)self + 600));
	}

	internal static unsafe AFX_MSGMAP* DlgEmailSettingsGetMessageMap(CDlgEmailSettings* self)
	{
		return DlgEmailSettingsMessageMap();
	}

	/// <summary>
	/// Losing focus and every WM_TIMER tick both end in fqf on the dialog.
	/// </summary>
	internal static unsafe void DlgEmailSettingsOnKillFocus(CDlgEmailSettings* self, CWnd* pNewWnd)
	{
		fqf((CWnd*)self);
	}

	internal static unsafe int DlgEmailSettingsOnNcActivate(CDlgEmailSettings* self, int bActive)
	{
		return BCGPDialogOnNcActivate((CBCGPDialog*)self, bActive);
	}

	internal static unsafe int DlgEmailSettingsOnNotify(CDlgEmailSettings* self, uint wParam, int lParam, int* pResult)
	{
		return fqn((CWnd*)self, wParam, lParam, pResult);
	}

	internal static unsafe int DlgEmailSettingsOnCommand(CDlgEmailSettings* self, uint wParam, int lParam)
	{
		return BCGPDialogOnCommand((CBCGPDialog*)self, wParam, lParam);
	}

	internal static unsafe void DlgEmailSettingsOnActivate(CDlgEmailSettings* self, uint nState, CWnd* pWndOther, int bMinimized)
	{
		BCGPDialogOnActivate((CBCGPDialog*)self, nState, pWndOther, bMinimized);
	}

	internal static unsafe void DlgEmailSettingsOnSetFocus(CDlgEmailSettings* self, CWnd* pOldWnd)
	{
		fqb((CWnd*)self, pOldWnd);
	}

	internal static unsafe void DlgEmailSettingsOnTimer(CDlgEmailSettings* self, uint nIDEvent)
	{
		fqf((CWnd*)self);
	}

	/// <summary>
	/// Kills timer 1 before setting it again at 500 ms, which restarts the countdown. The null
	/// callback means ticks arrive as WM_TIMER and are handled by DlgEmailSettingsOnTimer. fnh then
	/// runs on the dialog.
	/// </summary>
	internal static unsafe void DlgEmailSettingsRestartTimer(CDlgEmailSettings* self)
	{
		KillTimer(*(int*)((nint)self + 32), 1u);
		SetTimer(*(int*)((nint)self + 32), 1u, 500u, null);
		fnh((CBCGPDialog*)self);
	}

	/// <summary>
	/// The colours are chosen from the byte at offset 296 before the base draw runs, so the base
	/// drawing uses them. The set state uses 14391348 background with 16777215 text; the clear
	/// state uses 16777215 background with 0 text.
	/// </summary>
	internal static unsafe void GridItemSelection1OnDrawValue(CBCGPGridItemSelection1* self, CDC* pDC, CRect rect)
	{
		if ((*(byte*)((nint)self + 296) != 0) ? true : false)
		{
			GridItemSetBackgroundColor((CBCGPGridItem*)self, 14391348u, 0);
			GridItemSetTextColor((CBCGPGridItem*)self, 16777215u, 0);
		}
		else
		{
			GridItemSetBackgroundColor((CBCGPGridItem*)self, 16777215u, 0);
			GridItemSetTextColor((CBCGPGridItem*)self, 0u, 0);
		}
		GridItemOnDrawValue((CBCGPGridItem*)self, pDC, rect);
	}

	internal static unsafe void GridItemSelection1Destruct(CBCGPGridItemSelection1* self)
	{
		GridItemDestruct((CBCGPGridItem*)self);
	}

	internal static unsafe __POSITION* ListGetHeadPosition(ia* self)
	{
		return (__POSITION*)*(int*)((nint)self + 4);
	}

	/// <summary>
	/// Adds 3 to the base image index and then swaps 4 and 5. For example, a base result of 1 gives
	/// 4 and becomes 5, a base of 2 gives 5 and becomes 4, and a base of 0 gives 3, which is left
	/// as is.
	/// </summary>
	internal static unsafe int GridCtrlEx1ExtGetHeaderMenuButtonImageIndex(CBCGPGridCtrlEx1EXT* self, int nColumn, int bSortArrow)
	{
		int image = GridGetHeaderMenuButtonImageIndex((CBCGPGridCtrl*)self, nColumn, bSortArrow) + 3;
		if (image == 5)
		{
			image = 4;
		}
		else if (image == 4)
		{
			image = 5;
		}
		return image;
	}

	internal static unsafe void dry(CBCGPGridCtrlEx1EXT* self, CDC* pDC)
	{
		foc((CBCGPGridCtrl*)self, pDC);
	}

	/// <summary>
	/// Returns the cached handle at offset 4 and resolves it only while that field is 0. A failed
	/// resolve leaves it 0, so the next call tries again.
	/// </summary>
	internal static unsafe HINSTANCE__* DllIsolationWrapperBaseGetModuleHandle(CDllIsolationWrapperBase* self)
	{
		if (*(int*)((nint)self + 4) == 0)
		{
			CDllIsolationWrapperBase* libraryName = (CDllIsolationWrapperBase*)((nint)self + 12);
			// An already-loaded module is looked up by the name at offset 12 first. On success the
			// byte at offset 8 is left untouched.
			HINSTANCE__* module = GetModuleHandleW(fmn((ATL.ao*)libraryName));
			*(int*)((nint)self + 4) = (int)module;
			if (module == null)
			{
				// LoadLibraryW runs only when the lookup failed. The byte at offset 8 then records
				// 1 if that load succeeded and 0 if not, so it marks only modules loaded here.
				HINSTANCE__* library = LoadLibraryW(fmn((ATL.ao*)libraryName));
				*(int*)((nint)self + 4) = (int)library;
				int loaded;
				if ((library != null) ? true : false)
				{
					loaded = 1;
				}
				else
				{
					loaded = 0;
				}
				int flag = loaded;
				*(sbyte*)((nint)self + 8) = (sbyte)flag;
			}
		}
		return (HINSTANCE__*)*(int*)((nint)self + 4);
	}

	internal static unsafe int dsk(CBCGPGridCtrlEx1EXT* self)
	{
		return 1;
	}

	/// <summary>
	/// Sets the four int fields at offsets 1500, 1504, 1508 and 1520 to 20 each.
	/// </summary>
	internal static unsafe void GridCtrlEx1ExtInitMetrics(CBCGPGridCtrlEx1EXT* self)
	{
		*(int*)((nint)self + 1500) = 20;
		*(int*)((nint)self + 1504) = 20;
		*(int*)((nint)self + 1508) = 20;
		*(int*)((nint)self + 1520) = 20;
	}

	/// <summary>
	/// Converts the right/bottom corner into width/height for the four-int overload. For example,
	/// {10, 20, 110, 70} moves to x 10, y 20 with width 100 and height 50.
	/// </summary>
	internal static unsafe void WndMoveWindow(CWnd* self, tagRECT* lpRect, int bRepaint)
	{
		int top = *(int*)((nint)lpRect + 4);
		int left = *(int*)lpRect;
		WndMoveWindow(self, left, top, *(int*)((nint)lpRect + 8) - left, *(int*)((nint)lpRect + 12) - top, bRepaint);
	}

	/// <summary>
	/// Right minus left; the result is negative if the rect is not normalized. RectHeight likewise
	/// subtracts top from bottom.
	/// </summary>
	internal static unsafe int RectWidth(CRect* self)
	{
		return *(int*)((nint)self + 8) - *(int*)self;
	}

	internal static unsafe int RectHeight(CRect* self)
	{
		return *(int*)((nint)self + 12) - *(int*)((nint)self + 4);
	}

	internal static unsafe void WndGetWindowRect(CWnd* self, tagRECT* lpRect)
	{
		GetWindowRect(*(int*)((nint)self + 32), lpRect);
	}

	/// <summary>
	/// The type word is set to 0 (VT_EMPTY) before OleVariantAssign runs, so the assignment starts
	/// from a defined empty variant.
	/// </summary>
	internal static unsafe COleVariant* OleVariantConstruct(COleVariant* self, char* lpszSrc)
	{
		*(short*)self = 0;
		OleVariantAssign(self, lpszSrc);
		return self;
	}

	internal static unsafe void VariantTDestruct(_variant_t* self)
	{
		VariantClear((tagVARIANT*)self);
	}

	internal static unsafe void OleVariantDestruct(COleVariant* self)
	{
		VariantClear((tagVARIANT*)self);
	}

	/// <summary>
	/// VariantInit comes before VariantCopy because VariantCopy clears its destination first, and
	/// that destination must already hold a valid variant.
	/// </summary>
	internal static unsafe _variant_t* VariantTConstruct(_variant_t* self, tagVARIANT* varSrc)
	{
		VariantInit((tagVARIANT*)self);
		int hr = VariantCopy((tagVARIANT*)self, varSrc);
		// A negative HRESULT from the copy is raised through _com_issue_error instead of being
		// returned.
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	/// <summary>
	/// All the combo box helpers send their message to the handle at offset 32 and return the
	/// SendMessageW result unchanged. The start index is passed as wParam and the string as lParam.
	/// </summary>
	internal static unsafe int ComboBoxFindString(CComboBox* self, int nStartAfter, char* lpszString)
	{
		return SendMessageW(*(int*)((nint)self + 32), 332u, (uint)nStartAfter, lpszString);
	}

	internal static unsafe int ComboBoxSetCurSel(CComboBox* self, int nSelect)
	{
		return SendMessageW(*(int*)((nint)self + 32), 334u, (uint)nSelect, 0);
	}

	internal static unsafe int ComboBoxAddString(CComboBox* self, char* lpszString)
	{
		return SendMessageW(*(int*)((nint)self + 32), 323u, 0u, lpszString);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringNotEquals(ATL.aa* str1, ATL.aa* str2)
	{
		int result;
		if (flm(str1, fmf((ATL.ao*)str2)) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return ((uint)result != 0) ? true : false;
	}

	/// <summary>
	/// Each colour element is 32 bytes. The cap 67108863 × 32 = 2147483616 keeps each chunk's byte
	/// count below 2^31.
	/// </summary>
	internal static unsafe void SerializeColors(CArchive* ar, CBCGPColor* pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			CBCGPColor* writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					if (writeRemaining < 67108863u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 67108863u;
					}
					uint writeBytes = writeChunk * 32u;
					fkz(ar, writeCursor, writeBytes);
					writeRemaining -= writeChunk;
					writeCursor = (CBCGPColor*)((int)writeBytes + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		CBCGPColor* readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 67108863u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 67108863u;
			}
			uint readBytes = readChunk * 32u;
			uint expected = readBytes;
			if (fky(ar, readCursor, expected) != expected)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (CBCGPColor*)((int)readBytes + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	internal static unsafe void delete(void* pointer, void* place)
	{
	}

	/// <summary>
	/// Ints are moved as raw 4-byte values using the same 536870911-element cap as the pointer
	/// arrays.
	/// </summary>
	internal static unsafe void SerializeInts(CArchive* ar, int* pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			int* writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					if (writeRemaining < 536870911u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 536870911u;
					}
					fkz(ar, writeCursor, writeChunk * 4u);
					writeRemaining -= writeChunk;
					writeCursor = (int*)((int)(writeChunk * 4u) + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		int* readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 536870911u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 536870911u;
			}
			uint readBytes = readChunk * 4u;
			if (fky(ar, readCursor, readBytes) != readBytes)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (int*)((int)(readChunk * 4u) + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	/// <summary>
	/// Only the 4-byte row pointers are transferred; the row objects they point to are not written
	/// or rebuilt here.
	/// </summary>
	internal static unsafe void SerializeGridRows(CArchive* ar, CBCGPGridRow** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			CBCGPGridRow** writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					if (writeRemaining < 536870911u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 536870911u;
					}
					fkz(ar, writeCursor, writeChunk * 4u);
					writeRemaining -= writeChunk;
					writeCursor = (CBCGPGridRow**)((int)(writeChunk * 4u) + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		CBCGPGridRow** readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 536870911u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 536870911u;
			}
			uint readBytes = readChunk * 4u;
			if (fky(ar, readCursor, readBytes) != readBytes)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (CBCGPGridRow**)((int)(readChunk * 4u) + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	/// <summary>
	/// Nodes get no per-element cleanup before the head, tail, count and offset-16 fields are
	/// zeroed. The block chain at offset 20 then goes to fld and is cleared.
	/// </summary>
	internal static unsafe void ListRemoveAll(ia* self)
	{
		ia.CNode* node = (ia.CNode*)*(int*)((nint)self + 4);
		if (node != null)
		{
			do
			{
				node = (ia.CNode*)*(int*)node;
			}
			while (node != null);
		}
		*(int*)((nint)self + 12) = 0;
		*(int*)((nint)self + 16) = 0;
		*(int*)((nint)self + 8) = 0;
		*(int*)((nint)self + 4) = 0;
		fld(*(int*)((nint)self + 20));
		*(int*)((nint)self + 20) = 0;
	}

	internal static unsafe CRuntimeClass* GetDlgFilterBaseClass()
	{
		return fnv();
	}

	internal static unsafe void ReportCtrlExDestruct(CBCGPReportCtrlEX* self)
	{
		GridDestruct((CBCGPGridCtrl*)self);
	}

	internal static unsafe void DateTimeCtrlExDestruct(CBCGPDateTimeCtrlEx* self)
	{
		DateTimeDestruct((CBCGPDateTimeCtrl*)self);
	}

	internal static unsafe void MenuButtonBorderDestruct(CBCGPMenuButtonBorder* self)
	{
		MenuButtonDestruct((CBCGPMenuButton*)self);
	}

	internal static unsafe void EditListBoxExDestruct(CBCGPEditListBoxEx* self)
	{
		EditListBoxDestruct((CBCGPEditListBox*)self);
	}

	/// <summary>
	/// Binds six control IDs to the control objects at offsets 7088 through 11944. These objects
	/// must lie inside CDlgFilter's real layout.
	/// </summary>
	internal static unsafe void DlgFilterDoDataExchange(CDlgFilter* self, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1008, (CWnd*)((nint)self + 7088));
		DDX_Control(pDX, 1009, (CWnd*)((nint)self + 8432));
		DDX_Control(pDX, 1006, (CWnd*)((nint)self + 9776));
		DDX_Control(pDX, 1007, (CWnd*)((nint)self + 10468));
		DDX_Control(pDX, 1005, (CWnd*)((nint)self + 11160));
		DDX_Control(pDX, 1012, (CWnd*)((nint)self + 11944));
	}

	internal static unsafe AFX_MSGMAP* DlgFilterGetMessageMap(CDlgFilter* self)
	{
		return DlgFilterMessageMap();
	}

	/// <summary>
	/// Base sizing runs first. Each child at offset 1136 or 13936 is moved only once its window
	/// handle at +32 is nonzero, since WM_SIZE can arrive before the controls exist.
	/// </summary>
	internal static unsafe void DlgFilterOnSize(CDlgFilter* self, uint nType, int cx, int cy)
	{
		BCGPDialogOnSize((CBCGPDialog*)self, nType, cx, cy);
		CDlgFilter* firstChild = (CDlgFilter*)((nint)self + 1136);
		if (firstChild != null && *(int*)((nint)firstChild + 32) != 0)
		{
			int bottom = cy - 60;
			// This child keeps 10-pixel side margins, a top of 40 and a bottom 60 above the client
			// bottom. For cx 500 and cy 400 it lands at (10, 40), 480 wide and 300 high.
			WndMoveWindow((CWnd*)firstChild, 10, 40, cx - 10 - 10, bottom - 40, 1);
		}
		CDlgFilter* secondChild = (CDlgFilter*)((nint)self + 13936);
		if (secondChild != null && *(int*)((nint)secondChild + 32) != 0)
		{
			int right = cx - 10;
			int lower = cy - 60;
			// This child starts 30 pixels lower. With cx 500 and cy 400 its width is 500 − 10 − 10
			// = 480 and its height is 400 − 60 − 70 = 270.
			WndMoveWindow((CWnd*)secondChild, 10, 70, right - 10, lower - 70, 1);
		}
	}

	/// <summary>
	/// Only the 4-byte settings pointers are transferred, chunked like the other pointer arrays.
	/// </summary>
	internal static unsafe void SerializeDcSettings(CArchive* ar, stDCSettings** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			stDCSettings** writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					if (writeRemaining < 536870911u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 536870911u;
					}
					fkz(ar, writeCursor, writeChunk * 4u);
					writeRemaining -= writeChunk;
					writeCursor = (stDCSettings**)((int)(writeChunk * 4u) + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		stDCSettings** readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 536870911u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 536870911u;
			}
			uint readBytes = readChunk * 4u;
			if (fky(ar, readCursor, readBytes) != readBytes)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (stDCSettings**)((int)(readChunk * 4u) + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	/// <summary>
	/// Only the 4-byte section pointers are transferred; the sections they point to are not written
	/// or rebuilt here.
	/// </summary>
	internal static unsafe void SerializeIniSections(CArchive* ar, CIniFile.CIniSection** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint writeRemaining = (uint)nCount;
			CIniFile.CIniSection** writeCursor = pElements;
			if (nCount != 0)
			{
				do
				{
					uint writeChunk;
					if (writeRemaining < 536870911u)
					{
						writeChunk = writeRemaining;
					}
					else
					{
						writeChunk = 536870911u;
					}
					fkz(ar, writeCursor, writeChunk * 4u);
					writeRemaining -= writeChunk;
					writeCursor = (CIniFile.CIniSection**)((int)(writeChunk * 4u) + (nint)writeCursor);
				}
				while (writeRemaining > 0u);
			}
			return;
		}
		uint readRemaining = (uint)nCount;
		CIniFile.CIniSection** readCursor = pElements;
		if (nCount == 0)
		{
			return;
		}
		do
		{
			uint readChunk;
			if (readRemaining < 536870911u)
			{
				readChunk = readRemaining;
			}
			else
			{
				readChunk = 536870911u;
			}
			uint readBytes = readChunk * 4u;
			if (fky(ar, readCursor, readBytes) != readBytes)
			{
				AfxThrowArchiveException(3, 0);
			}
			readRemaining -= readChunk;
			readCursor = (CIniFile.CIniSection**)((int)(readChunk * 4u) + (nint)readCursor);
		}
		while (readRemaining > 0u);
	}

	/// <summary>
	/// The name goes to fmk with the string at offset 12. A null name throws an invalid-argument
	/// exception instead of storing anything.
	/// </summary>
	internal static unsafe void FileSetFilePath(CFile* self, char* lpszNewName)
	{
		if (lpszNewName != null)
		{
			fmk((ATL.aa*)((nint)self + 12), lpszNewName);
			return;
		}
		AfxThrowInvalidArgException();
	}

	/// <summary>
	/// The result is true only when both dates have status 0 and the mapped value of self is
	/// smaller. Any other status pair returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OleDateTimeLessThan(ATL.COleDateTime* self, ATL.COleDateTime* date)
	{
		if ((*(int*)((nint)self + 8) == 0) && (0 == *(int*)((nint)date + 8)))
		{
			double leftValue;
			double ownValue = *(double*)self;
			// Values above the threshold are compared as stored. Values at or below it are
			// mirrored around their ceiling as 2·ceil(v) − v before comparing.
			if (ownValue > -5.787037037037037E-06)
			{
				leftValue = ownValue;
			}
			else
			{
				// For example, v = −1.25 gives ceil −1, and −1 − (−1.25 − (−1)) = −0.75.
				double ownCeiling = ceil(ownValue);
				leftValue = ownCeiling - (ownValue - ownCeiling);
			}
			double rightValue;
			double otherValue = *(double*)date;
			if (otherValue > -5.787037037037037E-06)
			{
				rightValue = otherValue;
			}
			else
			{
				double otherCeiling = ceil(otherValue);
				rightValue = otherCeiling - (otherValue - otherCeiling);
			}
			int result;
			if (leftValue < rightValue)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return ((uint)result != 0) ? true : false;
		}
		return false;
	}

	/// <summary>
	/// Assigning a raw double always marks the date valid (status 0), whatever value is given.
	/// </summary>
	internal static unsafe ATL.COleDateTime* OleDateTimeAssign(ATL.COleDateTime* self, double dtSrc)
	{
		*(double*)self = dtSrc;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal static unsafe int GetObject(void* h, int c, void* pv)
	{
		return GetObjectW(h, c, pv);
	}

	/// <summary>
	/// Asks GetObjectW for 92 bytes, the size of LOGFONTW, from the font handle at offset 4. The
	/// return value is the byte count copied.
	/// </summary>
	internal static unsafe int FontGetLogFont(CFont* self, tagLOGFONTW* pLogFont)
	{
		return GetObjectW(*(int*)((nint)self + 4), 92, pLogFont);
	}

	/// <summary>
	/// Unlike the direct offset-32 reads elsewhere in this file, a null CWnd pointer yields a null
	/// handle here instead of a dereference.
	/// </summary>
	internal static unsafe HWND__* WndGetSafeHwnd(CWnd* self)
	{
		if (self != null)
		{
			return (HWND__*)*(int*)((nint)self + 32);
		}
		return null;
	}

	internal static unsafe CMenu* MenuGetSubMenu(CMenu* self, int nPos)
	{
		return MenuFromHandle(GetSubMenu(*(int*)((nint)self + 4), nPos));
	}

	internal static unsafe HMENU__* MenuGetSafeHmenu(CMenu* self)
	{
		if (self != null)
		{
			return (HMENU__*)*(int*)((nint)self + 4);
		}
		return null;
	}

	internal static unsafe int MenuLoadMenu(CMenu* self, uint nIDResource)
	{
		// The resource ID is cut to 16 bits. Type 4 (RT_MENU) is used to find the module holding
		// the menu, and the loaded handle is then attached to self.
		ushort resourceId = (ushort)nIDResource;
		return MenuAttach(self, LoadMenuW(AfxFindResourceHandle(resourceId, 4), resourceId));
	}

	internal static unsafe int ComboBoxSelectString(CComboBox* self, int nStartAfter, char* lpszString)
	{
		return SendMessageW(*(int*)((nint)self + 32), 333u, (uint)nStartAfter, lpszString);
	}

	internal static unsafe void* GdiObjectGetSafeHandle(CGdiObject* self)
	{
		if (self != null)
		{
			return (void*)(*(int*)((nint)self + 4));
		}
		return null;
	}

	/// <summary>
	/// A null CFont sends a null font handle with WM_SETFONT; otherwise the GDI handle at offset 4
	/// is sent, with bRedraw as lParam.
	/// </summary>
	internal static unsafe void WndSetFont(CWnd* self, CFont* pFont, int bRedraw)
	{
		void* fontHandle;
		if (pFont != null)
		{
			fontHandle = (void*)(*(int*)((nint)pFont + 4));
		}
		else
		{
			fontHandle = null;
		}
		SendMessageW(*(int*)((nint)self + 32), 48u, fontHandle, bRedraw);
	}

	/// <summary>
	/// The first mask ORs the five values read from dmq, dmt, dmv, dmp and dmu. The second mask ORs
	/// those same five plus dmw, dms, dmr and dmx.
	/// </summary>
	internal static unsafe void DateTimeCtrlExSetDefaultState(CBCGPDateTimeCtrlEx* self)
	{
		int fifth = *(int*)dmu;
		int fourth = *(int*)dmp;
		int third = *(int*)dmv;
		int second = *(int*)dmt;
		int first = *(int*)dmq;
		DateTimeSetState((CBCGPDateTimeCtrl*)self, (uint)(first | second | third | fourth | fifth), (uint)(*(int*)dmw | *(int*)dms | *(int*)dmr | first | second | third | fourth | fifth | *(int*)dmx));
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and stores its value as a 32-bit int in the
	/// native field. GcrootAssign later sets the target, and FreeSQLiteDataAdapter must release it.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe je* GcrootConstruct(je* self)
	{
		nint handle = (nint)GCHandle.Alloc(null);
		*(int*)self = (int)handle;
		return self;
	}

	/// <summary>
	/// Same scheme as the je overload, for the data set root that FreeDataSet later releases.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe jf* GcrootConstruct(jf* self)
	{
		nint handle = (nint)GCHandle.Alloc(null);
		*(int*)self = (int)handle;
		return self;
	}

	/// <summary>
	/// The stored int is turned back into the GCHandle and its target replaced. The native field
	/// keeps the same handle value.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe je* GcrootAssign(je* self, SQLiteDataAdapter t)
	{
		nint value = new IntPtr(*(int*)self);
		GCHandle obj = (GCHandle)value;
		obj.Target = t;
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe jf* GcrootAssign(jf* self, DataSet t)
	{
		nint value = new IntPtr(*(int*)self);
		GCHandle obj = (GCHandle)value;
		obj.Target = t;
		return self;
	}

	/// <summary>
	/// The cast throws if the handle's target is not a SQLiteDataAdapter. It returns null while no
	/// target has been assigned.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe SQLiteDataAdapter GetSQLiteDataAdapter(je* self)
	{
		nint value = new IntPtr(*(int*)self);
		GCHandle obj = (GCHandle)value;
		return (SQLiteDataAdapter)obj.Target;
	}

	/// <summary>
	/// Frees the handle and zeroes the field; the je must not be read or assigned again until it is
	/// reconstructed.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeSQLiteDataAdapter(je* self)
	{
		nint value = new IntPtr(*(int*)self);
		GCHandle obj = (GCHandle)value;
		obj.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Frees the data set handle and zeroes the field, which ends this root's use just like the
	/// adapter version.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeDataSet(jf* self)
	{
		nint value = new IntPtr(*(int*)self);
		GCHandle obj = (GCHandle)value;
		obj.Free();
		*(int*)self = 0;
	}
}
