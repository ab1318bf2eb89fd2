/*
 * Gathers thin helpers behind MFC and BCGP dialogs, controls and visual managers; many read a
 * field at a fixed byte offset of the object pointer and pass it to a Win32 call or a base-class
 * routine, or simply return a fixed value. Several dialogs share one PreTranslateMessage pattern
 * that swallows Esc and Enter key-downs before the base filter runs. Two tiles controls create a
 * tiles object on first use and cache its pointer at offset 264. Six Serialize helpers move
 * element arrays through a CArchive in size-capped raw chunks, taking the store or load direction
 * from one archive flag bit. Peek-value handlers are walked as a linked chain for transaction
 * begin and end, OLE dates are subtracted after negative values are turned into linear day counts,
 * and a CBackGround object is reached through a GCHandle kept in native memory.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// The body is empty, so nothing is drawn for the given series and data point index.
	/// </summary>
	internal static unsafe void ChartVisualObjectExDraw(CBCGPChartVisualObjectEx* chartObject, CBCGPGraphicsManager* pGM, CBCGPPoint* ptStart, CBCGPPoint* ptEnd, CBCGPChartSeries* pSeries, int nDataPointIndex)
	{
	}

	/// <summary>
	/// Hides the in-place tooltip embedded at offset 312 of the grid, but only when the int at
	/// offset 32 of that tooltip is nonzero and the window whose handle sits at offset 344 of the
	/// grid is visible; otherwise the call does nothing.
	/// </summary>
	internal static unsafe void GridCtrlEx1ExtUpdateToolTip(CBCGPGridCtrlEx1EXT* grid)
	{
		CBCGPInplaceToolTipCtrl* toolTip = (CBCGPInplaceToolTipCtrl*)((byte*)grid + 312);
		if (toolTip != null && *(int*)((byte*)toolTip + 32) != 0 && IsWindowVisible(*(int*)((byte*)grid + 344)) != 0)
		{
			InplaceToolTipHide(toolTip);
		}
	}

	/// <summary>
	/// Treats the int at offset 32 of the CWnd as its window handle; WndSendMessage and WndIsIconic
	/// below read the same field.
	/// </summary>
	internal static unsafe int WndIsWindowVisible(CWnd* window)
	{
		return IsWindowVisible(*(int*)((byte*)window + 32));
	}

	internal static unsafe void TileExFilterSetRect(CBCGPWinUITileExFilter* filter, CBCGPRect* rectOld)
	{
		BaseObjectSetRect((CBCGPWinUIBaseObject*)filter, rectOld);
	}

	/// <summary>
	/// Copies an array of 4-byte element pointers to or from the archive as raw bytes. Bit 0 of the
	/// int at offset 24 of the archive picks the direction: when it is clear the data goes out
	/// through fkz, and when it is set it comes in through fky. A null array is accepted only with
	/// nCount 0, in which case the loop body never runs.
	/// </summary>
	internal static unsafe void SerializeTileExFilters(CArchive* ar, CBCGPWinUITileExFilter** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		bool storing = (*(int*)((byte*)ar + 24) & 1) == 0;
		uint remaining = (uint)nCount;
		CBCGPWinUITileExFilter** cursor = pElements;
		while (remaining > 0u)
		{
			// Each pass is capped at 536870911 elements, so chunk * 4 is at most 2147483644 and
			// stays below 2^31 bytes per call. For nCount 3 there is a single pass of 12 bytes.
			uint chunk = remaining < 536870911u ? remaining : 536870911u;
			uint byteCount = chunk * 4u;
			if (storing)
			{
				fkz(ar, cursor, byteCount);
			}
			else if (fky(ar, cursor, byteCount) != byteCount)
			{
				// end of file
				AfxThrowArchiveException(3, 0);
				return;
			}
			remaining -= chunk;
			// The cursor advances by exactly the bytes just moved, so each pass resumes where the
			// previous one stopped.
			cursor = (CBCGPWinUITileExFilter**)((byte*)cursor + byteCount);
		}
	}

	/// <summary>
	/// On the first call this allocates 8528 bytes, builds the tiles object in them with
	/// TilesExConstruct and caches the pointer in the int at offset 264; later calls skip straight
	/// to returning that cached pointer. This version also sets the byte at offset 8496 of the new
	/// object to 1, which TilesCtrlBottomExGetTiles does not do.
	/// </summary>
	internal static unsafe CBCGPWinUITiles* TilesCtrlExGetTiles(CBCGPWinUITilesCtrlEx* control)
	{
		if ((CBCGPWinUITilesEx*)*(int*)((byte*)control + 264) == null)
		{
			CBCGPWinUITilesEx* memory = (CBCGPWinUITilesEx*)@new(8528u);
			CBCGPWinUITilesEx* tiles = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					tiles = TilesExConstruct(memory);
				}
				// constructed turns true only once the constructor has returned, so the finally
				// block hands the raw memory to ___CxxCallUnwindDelDtor with ObjectDelete solely
				// on the exception path, and the exception then carries on.
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), memory);
				}
			}
			*(int*)((byte*)control + 264) = (int)tiles;
			*(sbyte*)((byte*)tiles + 8496) = 1;
		}
		return (CBCGPWinUITiles*)*(int*)((byte*)control + 264);
	}

	internal static unsafe void TilesCtrlExDestruct(CBCGPWinUITilesCtrlEx* control)
	{
		TilesCtrlDestruct((CBCGPWinUITilesCtrl*)control);
	}

	internal static unsafe void TilesExDrawCaption(CBCGPWinUITilesEx* tiles, CBCGPGraphicsManager* pGM, CBCGPRect* rectCaption)
	{
	}

	/// <summary>
	/// Returns 0 whatever the graphics manager; TilesExDrawCaption above draws nothing either.
	/// </summary>
	internal static unsafe double TilesExGetCaptionHeight(CBCGPWinUITilesEx* tiles, CBCGPGraphicsManager* pGM)
	{
		return 0d;
	}

	internal static unsafe CBCGPWinUITilesGroupCaptionEx* TilesExCreateGroupCaption(CBCGPWinUITilesEx* tiles, int nGroupID)
	{
		CBCGPWinUITilesGroupCaptionEx* memory = (CBCGPWinUITilesGroupCaptionEx*)@new(2344u);
		CBCGPWinUITilesGroupCaptionEx* caption = null;
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				caption = TilesGroupCaptionExConstruct(memory, nGroupID);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), memory);
			}
		}
		return caption;
	}

	/// <summary>
	/// The same chunked pointer-array transfer as SerializeTileExFilters, applied to group caption
	/// pointers.
	/// </summary>
	internal static unsafe void SerializeTilesGroupCaptions(CArchive* ar, CBCGPWinUITilesGroupCaption** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		bool storing = (*(int*)((byte*)ar + 24) & 1) == 0;
		uint remaining = (uint)nCount;
		CBCGPWinUITilesGroupCaption** cursor = pElements;
		while (remaining > 0u)
		{
			uint chunk = remaining < 536870911u ? remaining : 536870911u;
			uint byteCount = chunk * 4u;
			if (storing)
			{
				fkz(ar, cursor, byteCount);
			}
			else if (fky(ar, cursor, byteCount) != byteCount)
			{
				// end of file
				AfxThrowArchiveException(3, 0);
				return;
			}
			remaining -= chunk;
			cursor = (CBCGPWinUITilesGroupCaption**)((byte*)cursor + byteCount);
		}
	}

	internal static unsafe CBCGPWinUITiles* TilesCtrlBottomExGetTiles(CBCGPWinUITilesCtrlBottomEx* control)
	{
		if ((CBCGPWinUITilesEx*)*(int*)((byte*)control + 264) == null)
		{
			CBCGPWinUITilesEx* memory = (CBCGPWinUITilesEx*)@new(8528u);
			CBCGPWinUITilesEx* tiles = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					tiles = TilesExConstruct(memory);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), memory);
				}
			}
			*(int*)((byte*)control + 264) = (int)tiles;
		}
		return (CBCGPWinUITiles*)*(int*)((byte*)control + 264);
	}

	internal static unsafe void TilesCtrlBottomExDestruct(CBCGPWinUITilesCtrlBottomEx* control)
	{
		TilesCtrlDestruct((CBCGPWinUITilesCtrl*)control);
	}

	/// <summary>
	/// Returns whatever fnv returns as the base runtime class; most dialogs below do the same,
	/// while the please-wait dialog uses fzr instead.
	/// </summary>
	internal static unsafe CRuntimeClass* GetDlgNextBackBaseClass()
	{
		return fnv();
	}

	/// <summary>
	/// Each DDX_Control call subclasses the dialog item with that ID into the embedded member at
	/// the given offset. The four members at 496, 2448, 4400 and 6352 are the buttons that
	/// DlgNextBackUpdateButtons later reads.
	/// </summary>
	internal static unsafe void DlgNextBackDoDataExchange(CDlgNextBack* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1005, (CWnd*)((byte*)dialog + 496));
		DDX_Control(pDX, 1006, (CWnd*)((byte*)dialog + 2448));
		DDX_Control(pDX, 1007, (CWnd*)((byte*)dialog + 4400));
		DDX_Control(pDX, 1008, (CWnd*)((byte*)dialog + 6352));
	}

	internal static unsafe AFX_MSGMAP* DlgNextBackGetMessageMap(CDlgNextBack* dialog)
	{
		return DlgNextBackMessageMap();
	}

	internal static unsafe int DlgNextBackPreTranslateMessage(CDlgNextBack* dialog, tagMSG* pMsg)
	{
		// The key is read from wParam. A WM_KEYDOWN of 27 or 13 is swallowed here, so Esc and
		// Enter never reach the base handler that would close the dialog.
		uint key = (uint)(*(int*)((byte*)pMsg + 8));
		// Only a WM_KEYDOWN's wParam is a key.
		switch ((*(int*)((byte*)pMsg + 4) == 256) ? key : 0u)
		{
			// escape and return
			case 27:
			case 13:
				return 1;
		}
		// Every other message, including key-downs for other keys, goes to
		// BCGPDialogPreTranslateMessage and its result is returned.
		return BCGPDialogPreTranslateMessage((CBCGPDialog*)dialog, pMsg);
	}

	/// <summary>
	/// First passes 1 to fnn for all four navigation buttons, then 0 for those that do not apply,
	/// by comparing nGLastPage with 0 and with the int at offset 484 minus 1. With 5 in that int
	/// and nGLastPage 4, next and last get 0. With nGLastPage 0, first and previous get 0. When the
	/// int is 1 and nGLastPage is 0, both tests hold and all four get 0. The item with ID 1000 gets
	/// 1 at the end in every case.
	/// </summary>
	internal static unsafe void DlgNextBackUpdateButtons(CDlgNextBack* dialog)
	{
		CWnd* firstButton = (CWnd*)((byte*)dialog + 496);
		CWnd* previousButton = (CWnd*)((byte*)dialog + 2448);
		CWnd* nextButton = (CWnd*)((byte*)dialog + 4400);
		CWnd* lastButton = (CWnd*)((byte*)dialog + 6352);
		fnn(firstButton, 1);
		fnn(previousButton, 1);
		fnn(nextButton, 1);
		fnn(lastButton, 1);
		if (nGLastPage == *(int*)((byte*)dialog + 484) - 1)
		{
			fnn(nextButton, 0);
			fnn(lastButton, 0);
		}
		if (nGLastPage == 0)
		{
			fnn(firstButton, 0);
			fnn(previousButton, 0);
		}
		fnn(fox((CWnd*)dialog, 1000), 1);
	}

	internal static unsafe void DlgNextBackDefault(CDlgNextBack* dialog)
	{
	}

	internal static unsafe CRuntimeClass* GetDlgOuterBaseClass()
	{
		return fnv();
	}

	internal static unsafe void DlgOuterDoDataExchange(CDlgOuter* dialog, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* DlgOuterGetMessageMap(CDlgOuter* dialog)
	{
		return DlgOuterMessageMap();
	}

	/// <summary>
	/// The base handler runs first. Then each of the two child windows at offsets 480 and 73880 is
	/// moved to 0, 0, cx, cy with repaint set, so it covers the new client size. A child whose
	/// handle at offset 32 is 0 is skipped.
	/// </summary>
	internal static unsafe void DlgOuterOnSize(CDlgOuter* dialog, uint nType, int cx, int cy)
	{
		BCGPDialogOnSize((CBCGPDialog*)dialog, nType, cx, cy);
		CWnd* firstChild = (CWnd*)((byte*)dialog + 480);
		if (firstChild != null && *(int*)((byte*)firstChild + 32) != 0)
		{
			WndMoveWindow(firstChild, 0, 0, cx, cy, 1);
		}
		CWnd* secondChild = (CWnd*)((byte*)dialog + 73880);
		if (secondChild != null && *(int*)((byte*)secondChild + 32) != 0)
		{
			WndMoveWindow(secondChild, 0, 0, cx, cy, 1);
		}
	}

	/// <summary>
	/// The same Esc and Enter filter as DlgNextBackPreTranslateMessage.
	/// </summary>
	internal static unsafe int DlgOuterPreTranslateMessage(CDlgOuter* dialog, tagMSG* pMsg)
	{
		uint key = (uint)(*(int*)((byte*)pMsg + 8));
		// Only a WM_KEYDOWN's wParam is a key.
		switch ((*(int*)((byte*)pMsg + 4) == 256) ? key : 0u)
		{
			// escape and return
			case 27:
			case 13:
				return 1;
		}
		return BCGPDialogPreTranslateMessage((CBCGPDialog*)dialog, pMsg);
	}

	/// <summary>
	/// Returning nonzero without painting tells Windows the background has already been erased, so
	/// no default erase takes place.
	/// </summary>
	internal static unsafe int DlgOuterOnEraseBkgnd(CDlgOuter* dialog, CDC* pDC)
	{
		return 1;
	}

	internal static unsafe CRuntimeClass* GetDlgPleaseWaitBaseClass()
	{
		return fzr();
	}

	internal static unsafe void DlgPleaseWaitDoDataExchange(CDlgPleaseWait* dialog, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* DlgPleaseWaitGetMessageMap(CDlgPleaseWait* dialog)
	{
		return DlgPleaseWaitMessageMap();
	}

	/// <summary>
	/// Besides Esc and Enter, this dialog also swallows client and non-client double-clicks and
	/// Alt+F4 key-downs, so none of them reach the default handling. Unlike the other dialogs, what
	/// remains goes to DialogPreTranslateMessage rather than the BCGP filter.
	/// </summary>
	internal static unsafe int DlgPleaseWaitPreTranslateMessage(CDlgPleaseWait* dialog, tagMSG* pMsg)
	{
		uint key = (uint)(*(int*)((byte*)pMsg + 8));
		// Only a WM_KEYDOWN's wParam is a key.
		switch ((*(int*)((byte*)pMsg + 4) == 256) ? key : 0u)
		{
			// escape and return
			case 27:
			case 13:
				return 1;
		}
		uint message = (uint)(*(int*)((byte*)pMsg + 4));
		// WM_NCLBUTTONDBLCLK
		if (message == 163u)
		{
			return 1;
		}
		// WM_LBUTTONDBLCLK
		if (message == 515u)
		{
			return 1;
		}
		// WM_SYSKEYDOWN with F4
		if (message == 260u && key == 115u)
		{
			return 1;
		}
		return DialogPreTranslateMessage((CDialog*)dialog, pMsg);
	}

	/// <summary>
	/// Only sets the global gbCancel; nothing in this method ends the dialog.
	/// </summary>
	internal static unsafe void DlgPleaseWaitOnCancel(CDlgPleaseWait* dialog)
	{
		gbCancel = true;
	}

	/// <summary>
	/// The template ID is narrowed to 16 bits and passed as a template name, so only its low 16
	/// bits take part in the lookup.
	/// </summary>
	internal static unsafe int DialogCreate(CDialog* dialog, uint nIDTemplate, CWnd* pParentWnd)
	{
		return DialogCreateFromTemplateName(dialog, (ushort)nIDTemplate, pParentWnd);
	}

	/// <summary>
	/// Throws an invalid-argument exception when the DC handle at offset 4 is 0. Otherwise it
	/// returns what SetDCBrushColor returns, which is the previous DC brush color.
	/// </summary>
	internal static unsafe uint DcSetDCBrushColor(CDC* dc, uint crColor)
	{
		uint hdc = (uint)(*(int*)((byte*)dc + 4));
		if (hdc == 0u)
		{
			AfxThrowInvalidArgException();
		}
		return SetDCBrushColor(hdc, crColor);
	}

	/// <summary>
	/// Does the same handle check as DcSetDCBrushColor, then sets the DC pen color.
	/// </summary>
	internal static unsafe uint DcSetDCPenColor(CDC* dc, uint crColor)
	{
		uint hdc = (uint)(*(int*)((byte*)dc + 4));
		if (hdc == 0u)
		{
			AfxThrowInvalidArgException();
		}
		return SetDCPenColor(hdc, crColor);
	}

	/// <summary>
	/// The same chunked pointer-array transfer, applied to participant pointers.
	/// </summary>
	internal static unsafe void SerializeParticipents(CArchive* ar, CParticipent** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		bool storing = (*(int*)((byte*)ar + 24) & 1) == 0;
		uint remaining = (uint)nCount;
		CParticipent** cursor = pElements;
		while (remaining > 0u)
		{
			uint chunk = remaining < 536870911u ? remaining : 536870911u;
			uint byteCount = chunk * 4u;
			if (storing)
			{
				fkz(ar, cursor, byteCount);
			}
			else if (fky(ar, cursor, byteCount) != byteCount)
			{
				// end of file
				AfxThrowArchiveException(3, 0);
				return;
			}
			remaining -= chunk;
			cursor = (CParticipent**)((byte*)cursor + byteCount);
		}
	}

	internal static unsafe int ParticipentHelperGetCount(CParticipentHelper* helper)
	{
		return *(int*)((byte*)helper + 12);
	}

	/// <summary>
	/// Follows the pointer at offset 340 from handler to handler until it is null, and on each one
	/// calls BeginTransation on the four kk members at offsets 48, 132, 216 and 300, reached
	/// through efk. PeekValuesHandlerEndTransaction walks the same chain and touches the same
	/// members.
	/// </summary>
	internal static unsafe void PeekValuesHandlerBeginTransaction(ST_PEEK_VALUES_HANDLER* handler)
	{
		for (ST_PEEK_VALUES_HANDLER* current = handler; current != null; current = (ST_PEEK_VALUES_HANDLER*)*(int*)((byte*)current + 340))
		{
			efk((kk*)((byte*)current + 48)).BeginTransation();
			efk((kk*)((byte*)current + 132)).BeginTransation();
			efk((kk*)((byte*)current + 216)).BeginTransation();
			efk((kk*)((byte*)current + 300)).BeginTransation();
		}
	}

	internal static unsafe void ComBstrFree(ATL.CComBSTR* bstr)
	{
		SysFreeString(*(int*)bstr);
	}

	/// <summary>
	/// Writes left minus date into result and returns result. OLE dates below zero keep a positive
	/// time-of-day fraction, so each operand is first turned into a linear day count. For example,
	/// -1.25 has a ceiling of -1, -1.25 minus -1 is -0.25, and -1 minus -0.25 gives -0.75. Values
	/// above the small negative threshold are used as they are.
	/// </summary>
	internal static unsafe ATL.COleDateTimeSpan* OleDateTimeSubtract(ATL.COleDateTime* left, ATL.COleDateTimeSpan* result, ATL.COleDateTime* date)
	{
		double leftValue = *(double*)left;
		double leftDays;
		if (leftValue > -5.787037037037037e-06)
		{
			leftDays = leftValue;
		}
		else
		{
			double wholeDays = Math.Ceiling(leftValue);
			leftDays = wholeDays - (leftValue - wholeDays);
		}
		double rightValue = *(double*)date;
		double rightDays;
		if (rightValue > -5.787037037037037e-06)
		{
			rightDays = rightValue;
		}
		else
		{
			double wholeDays = Math.Ceiling(rightValue);
			rightDays = wholeDays - (rightValue - wholeDays);
		}
		// The difference is stored as the double at offset 0, and the int at offset 8 is set to 0.
		// It becomes 1 when the span lies outside plus or minus 3.615897e+06.
		double span = leftDays - rightDays;
		*(double*)result = span;
		*(int*)((byte*)result + 8) = 0;
		if (span < -3.615897e+06 || span > 3.615897e+06)
		{
			*(int*)((byte*)result + 8) = 1;
		}
		return result;
	}

	/// <summary>
	/// Adds one timestamped value to each of the four ST_PEEK_VALUES blocks at offsets 0, 84, 168
	/// and 252, carrying the total, high, medium and low counts. Only the handler passed in is
	/// touched, whereas the Begin and End methods walk the whole chain. Their kk members sit 48
	/// bytes into each of these blocks.
	/// </summary>
	internal static unsafe void PeekValuesHandlerAddValues(ST_PEEK_VALUES_HANDLER* handler, ATL.COleDateTime dt, int nCountTotal, int nCountHign, int nCountMedium, int nCountLow)
	{
		PeekValuesAddValue((ST_PEEK_VALUES*)handler, dt, nCountTotal);
		PeekValuesAddValue((ST_PEEK_VALUES*)((byte*)handler + 84), dt, nCountHign);
		PeekValuesAddValue((ST_PEEK_VALUES*)((byte*)handler + 168), dt, nCountMedium);
		PeekValuesAddValue((ST_PEEK_VALUES*)((byte*)handler + 252), dt, nCountLow);
	}

	/// <summary>
	/// Mirrors PeekValuesHandlerBeginTransaction, calling EndTransation on the same four members of
	/// every handler in the chain.
	/// </summary>
	internal static unsafe void PeekValuesHandlerEndTransaction(ST_PEEK_VALUES_HANDLER* handler)
	{
		for (ST_PEEK_VALUES_HANDLER* current = handler; current != null; current = (ST_PEEK_VALUES_HANDLER*)*(int*)((byte*)current + 340))
		{
			efk((kk*)((byte*)current + 48)).EndTransation();
			efk((kk*)((byte*)current + 132)).EndTransation();
			efk((kk*)((byte*)current + 216)).EndTransation();
			efk((kk*)((byte*)current + 300)).EndTransation();
		}
	}

	internal static unsafe CRuntimeClass* GetDlgSettingsDatabasePathBaseClass()
	{
		return fnv();
	}

	internal static unsafe void EditExDestruct(CBCGPEditEx* edit)
	{
		EditDestruct((CBCGPEdit*)edit);
	}

	/// <summary>
	/// Binds item 1000 to the member at offset 480 and item 1001 to the member at offset 1648.
	/// </summary>
	internal static unsafe void DlgSettingsDatabasePathDoDataExchange(CDlgSettingsDatabasePath* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1000, (CWnd*)((byte*)dialog + 480));
		DDX_Control(pDX, 1001, (CWnd*)((byte*)dialog + 1648));
	}

	internal static unsafe AFX_MSGMAP* DlgSettingsDatabasePathGetMessageMap(CDlgSettingsDatabasePath* dialog)
	{
		return DlgSettingsDatabasePathMessageMap();
	}

	internal static unsafe CRuntimeClass* GetDlgSettingsLearningDurationBaseClass()
	{
		return fnv();
	}

	internal static unsafe void DlgSettingsLearningDurationDoDataExchange(CDlgSettingsLearningDuration* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1000, (CWnd*)((byte*)dialog + 480));
	}

	internal static unsafe AFX_MSGMAP* DlgSettingsLearningDurationGetMessageMap(CDlgSettingsLearningDuration* dialog)
	{
		return DlgSettingsLearningDurationMessageMap();
	}

	internal static unsafe CRuntimeClass* GetDlgSettingsNewBaseClass()
	{
		return fnv();
	}

	internal static unsafe void GridCtrlCustFilterDestruct(CBCGPGridCtrlEx1EXTCustFilter* grid)
	{
		GridCtrlEx1ExtDestruct((CBCGPGridCtrlEx1EXT*)grid);
	}

	internal static unsafe void GridCtrlExtraHightDestruct(CBCGPGridCtrlEx1EXTExtraHight* grid)
	{
		GridCtrlEx1ExtDestruct((CBCGPGridCtrlEx1EXT*)grid);
	}

	internal static unsafe void MenuButtonExDestruct(CBCGPMenuButtonEX* button)
	{
		MenuButtonDestruct((CBCGPMenuButton*)button);
	}

	/// <summary>
	/// Binds eighteen dialog items to embedded members; item 1015 is bound last even though its
	/// member at offset 30552 lies between the others.
	/// </summary>
	internal static unsafe void DlgSettingsNewDoDataExchange(CDlgSettingsNew* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1029, (CWnd*)((byte*)dialog + 18808));
		DDX_Control(pDX, 1030, (CWnd*)((byte*)dialog + 20760));
		DDX_Control(pDX, 1031, (CWnd*)((byte*)dialog + 22712));
		DDX_Control(pDX, 1032, (CWnd*)((byte*)dialog + 24696));
		DDX_Control(pDX, 1033, (CWnd*)((byte*)dialog + 26648));
		DDX_Control(pDX, 1034, (CWnd*)((byte*)dialog + 28600));
		DDX_Control(pDX, 1005, (CWnd*)((byte*)dialog + 32520));
		DDX_Control(pDX, 1006, (CWnd*)((byte*)dialog + 34472));
		DDX_Control(pDX, 1009, (CWnd*)((byte*)dialog + 36428));
		DDX_Control(pDX, 1013, (CWnd*)((byte*)dialog + 36544));
		DDX_Control(pDX, 1014, (CWnd*)((byte*)dialog + 36660));
		DDX_Control(pDX, 1039, (CWnd*)((byte*)dialog + 36776));
		DDX_Control(pDX, 1040, (CWnd*)((byte*)dialog + 36892));
		DDX_Control(pDX, 1041, (CWnd*)((byte*)dialog + 37008));
		DDX_Control(pDX, 1043, (CWnd*)((byte*)dialog + 37124));
		DDX_Control(pDX, 1042, (CWnd*)((byte*)dialog + 37240));
		DDX_Control(pDX, 1044, (CWnd*)((byte*)dialog + 37356));
		DDX_Control(pDX, 1015, (CWnd*)((byte*)dialog + 30552));
	}

	internal static unsafe AFX_MSGMAP* DlgSettingsNewGetMessageMap(CDlgSettingsNew* dialog)
	{
		return DlgSettingsNewMessageMap();
	}

	/// <summary>
	/// The check state is the byte at offset 344, and GridPopupDlgItemExSetCheck writes the same
	/// byte. The return is marshaled as a one-byte bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GridPopupDlgItemExIsChecked(CBCGPGridPopupDlgItemEX* item)
	{
		return *(byte*)((byte*)item + 344) != 0;
	}

	internal static unsafe void GridPopupDlgItemExSetCheck(CBCGPGridPopupDlgItemEX* item, [MarshalAs(UnmanagedType.U1)] bool bCheck)
	{
		*(bool*)((byte*)item + 344) = bCheck;
	}

	internal static unsafe void GridItemExtraHightToolTipDestruct(CBCGPGridItemExtraHightToolTip* item)
	{
		GridItemDestruct((CBCGPGridItem*)item);
	}

	/// <summary>
	/// Returns 1 for every message and value, and reads neither.
	/// </summary>
	internal static unsafe int DlgSettingsNewHandleMessage(CDlgSettingsNew* dialog, uint message, int value)
	{
		return 1;
	}

	internal static unsafe void DlgSettingsNewOnContextMenu(CDlgSettingsNew* dialog, CWnd* pWnd, CPoint point)
	{
	}

	/// <summary>
	/// Forwards to DlgSettingsNewShowDatabasePath; Command2 and Command3 below are empty, while
	/// Command4 and Command5 open their own settings.
	/// </summary>
	internal static unsafe void DlgSettingsNewCommand1(CDlgSettingsNew* dialog)
	{
		DlgSettingsNewShowDatabasePath(dialog);
	}

	internal static unsafe void DlgSettingsNewCommand2(CDlgSettingsNew* dialog)
	{
	}

	internal static unsafe void DlgSettingsNewCommand3(CDlgSettingsNew* dialog)
	{
	}

	internal static unsafe void DlgSettingsNewCommand4(CDlgSettingsNew* dialog)
	{
		DlgSettingsNewShowLearningDuration(dialog);
	}

	internal static unsafe void DlgSettingsNewCommand5(CDlgSettingsNew* dialog)
	{
		DlgSettingsNewShowSqlSettings(dialog);
	}

	/// <summary>
	/// Destroys the menu handle at offset 1908, when it is nonzero, before the base OnDestroy runs.
	/// </summary>
	internal static unsafe void MenuButtonExOnDestroy(CBCGPMenuButtonEX* button)
	{
		uint menuHandle = (uint)(*(int*)((byte*)button + 1908));
		if (menuHandle != 0u)
		{
			DestroyMenu(menuHandle);
		}
		MenuButtonOnDestroy((CBCGPMenuButton*)button);
	}

	/// <summary>
	/// Forwards to GridRemoveRow with 0 as its third argument.
	/// </summary>
	internal static unsafe void GridCtrlEx1ExtRemoveRow(CBCGPGridCtrlEx1EXT* grid, CBCGPGridRow* pItemDel)
	{
		GridRemoveRow((CBCGPGridCtrl*)grid, pItemDel, 0);
	}

	/// <summary>
	/// The same chunked pointer-array transfer, applied to UBA handler pointers.
	/// </summary>
	internal static unsafe void SerializeUbaHandlers(CArchive* ar, CUBAHandler** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		bool storing = (*(int*)((byte*)ar + 24) & 1) == 0;
		uint remaining = (uint)nCount;
		CUBAHandler** cursor = pElements;
		while (remaining > 0u)
		{
			uint chunk = remaining < 536870911u ? remaining : 536870911u;
			uint byteCount = chunk * 4u;
			if (storing)
			{
				fkz(ar, cursor, byteCount);
			}
			else if (fky(ar, cursor, byteCount) != byteCount)
			{
				// end of file
				AfxThrowArchiveException(3, 0);
				return;
			}
			remaining -= chunk;
			cursor = (CUBAHandler**)((byte*)cursor + byteCount);
		}
	}

	/// <summary>
	/// Returns the node to the free list: the node's first field takes the old free-list head at
	/// offset 16, the node becomes the new head, and the count at offset 12 drops by one. When the
	/// count reaches 0, the fields at offsets 4, 8, 12 and 16 are zeroed, and the value at offset
	/// 20 is passed to fld and then cleared, so the list starts empty again.
	/// </summary>
	internal static unsafe void NodeListFreeNode(lr* list, lr.CNode* node)
	{
		*(int*)node = *(int*)((byte*)list + 16);
		*(int*)((byte*)list + 16) = (int)node;
		*(int*)((byte*)list + 12) = *(int*)((byte*)list + 12) - 1;
		if (*(int*)((byte*)list + 12) == 0)
		{
			lr.CNode* current = (lr.CNode*)*(int*)((byte*)list + 4);
			while (current != null)
			{
				current = (lr.CNode*)*(int*)current;
			}
			*(int*)((byte*)list + 12) = 0;
			*(int*)((byte*)list + 16) = 0;
			*(int*)((byte*)list + 8) = 0;
			*(int*)((byte*)list + 4) = 0;
			fld(*(int*)((byte*)list + 20));
			*(int*)((byte*)list + 20) = 0;
		}
	}

	/// <summary>
	/// Always runs the destructor, but calls delete only when bit 0 of flags is set, so flags 0
	/// destroys the object in place without freeing it. The pointer is returned either way.
	/// </summary>
	internal static unsafe void* UbaHandlerScalarDeletingDestructor(CUBAHandler* handler, uint flags)
	{
		UbaHandlerDestruct(handler);
		if ((flags & 1u) != 0u)
		{
			delete(handler);
		}
		return handler;
	}

	/// <summary>
	/// Sets the ints at offsets 1500, 1504, 1508 and 1520 to 50; the fields at 1512 and 1516 are
	/// left as they were.
	/// </summary>
	internal static unsafe void GridCtrlExtraHightInitMetrics(CBCGPGridCtrlEx1EXTExtraHight* grid)
	{
		*(int*)((byte*)grid + 1500) = 50;
		*(int*)((byte*)grid + 1504) = 50;
		*(int*)((byte*)grid + 1508) = 50;
		*(int*)((byte*)grid + 1520) = 50;
	}

	internal static unsafe CRuntimeClass* GetDlgShowhideSeriesBaseClass()
	{
		return fnv();
	}

	internal static unsafe void ButtonCheckDestruct(CBCGPButtonCheck* button)
	{
		ButtonDestruct((CBCGPButton*)button);
	}

	/// <summary>
	/// Binds item 1003 and items 1011 to 1017 to eight embedded members spaced 1960 bytes apart,
	/// starting at offset 480.
	/// </summary>
	internal static unsafe void DlgShowhideSeriesDoDataExchange(CDlgShowhideSeries* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1003, (CWnd*)((byte*)dialog + 480));
		DDX_Control(pDX, 1011, (CWnd*)((byte*)dialog + 2440));
		DDX_Control(pDX, 1012, (CWnd*)((byte*)dialog + 4400));
		DDX_Control(pDX, 1013, (CWnd*)((byte*)dialog + 6360));
		DDX_Control(pDX, 1014, (CWnd*)((byte*)dialog + 8320));
		DDX_Control(pDX, 1015, (CWnd*)((byte*)dialog + 10280));
		DDX_Control(pDX, 1016, (CWnd*)((byte*)dialog + 12240));
		DDX_Control(pDX, 1017, (CWnd*)((byte*)dialog + 14200));
	}

	internal static unsafe AFX_MSGMAP* DlgShowhideSeriesGetMessageMap(CDlgShowhideSeries* dialog)
	{
		return DlgShowhideSeriesMessageMap();
	}

	internal static unsafe CRuntimeClass* GetDlgSqlSettingsBaseClass()
	{
		return fnv();
	}

	internal static unsafe void DlgSqlSettingsDoDataExchange(CDlgSqlSettings* dialog, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* DlgSqlSettingsGetMessageMap(CDlgSqlSettings* dialog)
	{
		return DlgSqlSettingsMessageMap();
	}

	/// <summary>
	/// Returns null for a null CDC, and otherwise the handle at offset 4, the same field that
	/// DcSetDCBrushColor checks.
	/// </summary>
	internal static unsafe HDC__* DcGetSafeHdc(CDC* dc)
	{
		if (dc == null)
		{
			return null;
		}
		return (HDC__*)*(int*)((byte*)dc + 4);
	}

	/// <summary>
	/// Sends the message to the handle at offset 32 and returns the result of SendMessageW
	/// unchanged.
	/// </summary>
	internal static unsafe int WndSendMessage(CWnd* window, uint message, uint wParam, int lParam)
	{
		return SendMessageW(*(int*)((byte*)window + 32), message, wParam, lParam);
	}

	internal static unsafe int WndIsIconic(CWnd* window)
	{
		return IsIconic(*(int*)((byte*)window + 32));
	}

	internal static unsafe uint VisualManagerGetCaptionBarTextColor(CSysazoVisualManager* manager, int bActive)
	{
		return 0u;
	}

	internal static unsafe void VisualManager2013ExOnDrawTabContent(CBCGPVisualManager2013Ex* manager, CDC* pDC, CRect rectTab, int iTab, int bIsActive, CBCGPBaseTabWnd* pTabWnd, uint clrText)
	{
		VisualManager2013OnDrawTabContent((CBCGPVisualManager2013*)manager, pDC, rectTab, iTab, bIsActive, pTabWnd, clrText);
	}

	/// <summary>
	/// A COLORREF keeps red in its low byte and blue in its third byte, so 16711680 (0x00FF0000)
	/// carries 255 for blue and 0 for red and green.
	/// </summary>
	internal static unsafe uint VisualManager2013ExGetHyperlinkColor(CBCGPVisualManager2013Ex* manager, CBCGPRibbonHyperlink* pHyperLink)
	{
		// blue
		return 16711680u;
	}

	internal static unsafe uint VisualManager2013ExGetStatusBarTextColor(CBCGPVisualManager2013Ex* manager, CBCGPRibbonStatusBar* pStatusBar)
	{
		return 0u;
	}

	internal static unsafe int VisualManager2013ExDrawCheckBoxState(CBCGPVisualManager2013Ex* manager, CDC* pDC, CRect rect, int bHighlighted, int nState, int bEnabled, int bPressed)
	{
		return VisualManagerDrawCheckBoxState((CSysazoVisualManager*)manager, pDC, rect, bHighlighted, nState, bEnabled, bPressed);
	}

	internal static unsafe int VisualManager2013ExDrawRadioButton(CBCGPVisualManager2013Ex* manager, CDC* pDC, CRect rect, int bHighlighted, int bChecked, int bEnabled, int bPressed)
	{
		return VisualManagerDrawRadioButton((CSysazoVisualManager*)manager, pDC, rect, bHighlighted, bChecked, bEnabled, bPressed);
	}

	/// <summary>
	/// Fills the pane through the VS2012 manager, then returns 0 whatever happened.
	/// </summary>
	internal static unsafe uint VisualManager2013ExFillStatusBarPane(CBCGPVisualManager2013Ex* manager, CDC* pDC, CBCGPRibbonStatusBar* pBar, CBCGPRibbonStatusBarPane* pPane)
	{
		VisualManagerVS2012FillStatusBarPane((CBCGPVisualManagerVS2012*)manager, pDC, pBar, pPane);
		return 0u;
	}

	internal static unsafe void VisualManager2013ExDrawCheckBox(CBCGPVisualManager2013Ex* manager, CDC* pDC, CRect rect, int bHighlighted, int bChecked, int bEnabled)
	{
		BCGPVisualManagerDrawCheckBox((CBCGPVisualManager*)manager, pDC, rect, bHighlighted, bChecked, bEnabled);
	}

	internal static unsafe void VisualManager2013ExDestruct(CBCGPVisualManager2013Ex* manager)
	{
		VisualManagerDestruct((CSysazoVisualManager*)manager);
	}

	internal static unsafe CRuntimeClass* GetVisualManager2013ExBaseClass()
	{
		return VisualManagerRuntimeClass();
	}

	internal static unsafe void DLLDocNotify(uint wParam, int lParam, int* pResult)
	{
	}

	internal static int GetEnabledUsers()
	{
		return 1;
	}

	/// <summary>
	/// Returns 5000 for any application object.
	/// </summary>
	internal static unsafe uint AppGetDefaultTimeout(CWinApp* app)
	{
		return 5000u;
	}

	internal static unsafe void* AppGetExtraData(CWinApp* app)
	{
		return null;
	}

	internal static unsafe uint AppGetExtraValue(CWinApp* app)
	{
		return 0u;
	}

	/// <summary>
	/// Each of the six option getters masks one bit of the int at offset 172, so the result is 0 or
	/// the value of that bit, not 1. If the int holds 40 (32 + 8), AppGetOptionFlag32 returns 32,
	/// AppGetOptionFlag8 returns 8, and the other four return 0.
	/// </summary>
	internal static unsafe int AppGetOptionFlag32(CWinApp* app)
	{
		return *(int*)((byte*)app + 172) & 32;
	}

	internal static unsafe int AppGetOptionFlag16(CWinApp* app)
	{
		return *(int*)((byte*)app + 172) & 16;
	}

	internal static unsafe int AppGetOptionFlag8(CWinApp* app)
	{
		return *(int*)((byte*)app + 172) & 8;
	}

	internal static unsafe int AppGetOptionFlag4(CWinApp* app)
	{
		return *(int*)((byte*)app + 172) & 4;
	}

	internal static unsafe int AppGetOptionFlag2(CWinApp* app)
	{
		return *(int*)((byte*)app + 172) & 2;
	}

	internal static unsafe int AppGetOptionFlag1(CWinApp* app)
	{
		return *(int*)((byte*)app + 172) & 1;
	}

	/// <summary>
	/// The same chunked pointer-array transfer, applied to chart series pointers.
	/// </summary>
	internal static unsafe void SerializeChartSeries(CArchive* ar, CBCGPChartSeries** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		bool storing = (*(int*)((byte*)ar + 24) & 1) == 0;
		uint remaining = (uint)nCount;
		CBCGPChartSeries** cursor = pElements;
		while (remaining > 0u)
		{
			uint chunk = remaining < 536870911u ? remaining : 536870911u;
			uint byteCount = chunk * 4u;
			if (storing)
			{
				fkz(ar, cursor, byteCount);
			}
			else if (fky(ar, cursor, byteCount) != byteCount)
			{
				// end of file
				AfxThrowArchiveException(3, 0);
				return;
			}
			remaining -= chunk;
			cursor = (CBCGPChartSeries**)((byte*)cursor + byteCount);
		}
	}

	/// <summary>
	/// The first int at root holds a GCHandle in IntPtr form; the handle's Target is cast to
	/// CBackGround, and the cast throws if the target is some other type.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe CBackGround GetBackGround(lz* root)
	{
		IntPtr handlePointer = new IntPtr(*(int*)root);
		GCHandle handle = GCHandle.FromIntPtr(handlePointer);
		return (CBackGround)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeBackGround(lz* root)
	{
		IntPtr handlePointer = new IntPtr(*(int*)root);
		GCHandle handle = GCHandle.FromIntPtr(handlePointer);
		handle.Free();
		*(int*)root = 0;
	}

	/// <summary>
	/// Reads the same handle as GetBackGround and returns its Target in the same way.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe CBackGround GetBackGroundTarget(lz* root)
	{
		IntPtr handlePointer = new IntPtr(*(int*)root);
		GCHandle handle = GCHandle.FromIntPtr(handlePointer);
		return (CBackGround)handle.Target;
	}

	internal static int _AfxInitManaged()
	{
		return 0;
	}

	/// <summary>
	/// Byte-per-element variant: each bool takes one byte, so a pass is capped at 2147483647
	/// elements and the cursor advances by the chunk itself rather than by four times the chunk.
	/// </summary>
	internal static unsafe void SerializeBools(CArchive* ar, bool* pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		bool storing = (*(int*)((byte*)ar + 24) & 1) == 0;
		uint remaining = (uint)nCount;
		bool* cursor = pElements;
		while (remaining > 0u)
		{
			uint chunk = remaining < 2147483647u ? remaining : 2147483647u;
			if (storing)
			{
				fkz(ar, cursor, chunk);
			}
			else if (fky(ar, cursor, chunk) != chunk)
			{
				// end of file
				AfxThrowArchiveException(3, 0);
				return;
			}
			remaining -= chunk;
			cursor = (bool*)((byte*)cursor + chunk);
		}
	}
}
