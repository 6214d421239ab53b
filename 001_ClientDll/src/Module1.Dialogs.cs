/*
 * Wraps GDI+, ATL image, string-conversion and allocation helpers, and implements handlers for
 * several MFC dialogs that bind buttons, switch button states and drive a drawing tool. The GDI+
 * wrappers keep the first failing status in the wrapper's m_lastResult field. The conversion and
 * allocation helpers report errors through ThrowLastWin32Error and ThrowHResult, which raise MFC
 * exceptions instead of returning. The pen dialog reaches the drawing tool through the global
 * g_pMypen holder that CreatePenHolder fills, so that holder must exist before DialogPenOnCommand
 * runs its local branch. Button states are set through dxe and through ButtonSetIcon and
 * ButtonSetColor.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal unsafe static void con(CControlButton* b, uint nFlags, CPoint point)
	{
		WndDefault((CWnd*)b);
	}

	internal unsafe static void coo(CControlButton* b, uint nFlags, CPoint point)
	{
		WndDefault((CWnd*)b);
	}

	internal unsafe static void FreeGdiplusObject(void* in_pVoid)
	{
		GdipFree(in_pVoid);
	}

	internal unsafe static void DestroyGraphics(Gdiplus.Graphics* b)
	{
		GdipDeleteGraphics(b->m_graphics);
	}

	/// <summary>
	/// A null image is passed to GDI+ as a null native image, and GDI+ reports the error. Only a
	/// failing status is written to m_lastResult, so a later success does not clear an earlier
	/// failure.
	/// </summary>
	internal unsafe static Gdiplus.Status GraphicsDrawImage(Gdiplus.Graphics* b, Gdiplus.Image* image, int x, int y)
	{
		Gdiplus.Status result;
		Gdiplus.GpImage* nativeImage;
		if (image != null)
		{
			nativeImage = image->m_image;
		}
		else
		{
			nativeImage = null;
		}
		Gdiplus.Status last = GdipDrawImageI(b->m_graphics, nativeImage, x, y);
		if (Gdiplus.Status.Ok != last)
		{
			b->m_lastResult = last;
			result = last;
		}
		else
		{
			result = Gdiplus.Status.Ok;
		}
		return result;
	}

	/// <summary>
	/// Follows the same status rule as GraphicsDrawImage: a non-Ok result is stored in m_lastResult
	/// and returned, and Ok leaves the stored value alone.
	/// </summary>
	internal unsafe static Gdiplus.Status ImageGetPalette(Gdiplus.Image* b, Gdiplus.ColorPalette* palette, int size)
	{
		Gdiplus.Status result;
		Gdiplus.Status last = GdipGetImagePalette(b->m_image, palette, size);
		if (Gdiplus.Status.Ok != last)
		{
			b->m_lastResult = last;
			result = last;
		}
		else
		{
			result = Gdiplus.Status.Ok;
		}
		return result;
	}

	/// <summary>
	/// On success lockedBitmapData describes the locked pixels, which GDI+ requires the caller to
	/// release with an unlock call. On failure the status is stored in m_lastResult and returned.
	/// </summary>
	internal unsafe static Gdiplus.Status BitmapLockBits(Gdiplus.Bitmap* b, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedBitmapData)
	{
		Gdiplus.Status result;
		Gdiplus.Status last = GdipBitmapLockBits(b->m_image, rect, flags, format, lockedBitmapData);
		if (Gdiplus.Status.Ok != last)
		{
			b->m_lastResult = last;
			result = last;
		}
		else
		{
			result = Gdiplus.Status.Ok;
		}
		return result;
	}

	/// <summary>
	/// The cache holds four handle slots, each 4 bytes wide. Each slot is swapped atomically with
	/// 0, so a cached DC is handed out once and the slot is left empty.
	/// </summary>
	internal unsafe static HDC__* DCCacheGetDC(ATL.CImage.CDCCache* b)
	{
		ATL.CImage.CDCCache* ptr = b;
		for (int i = 0; i < 4; i++)
		{
			// The first non-null handle found is returned, and the caller now owns it. If all four
			// slots are empty, a new memory DC compatible with the screen is made.
			HDC__* ptr2 = (HDC__*)InterlockedExchange((int*)ptr, 0);
			if (ptr2 != null)
			{
				return ptr2;
			}
			ptr = (ATL.CImage.CDCCache*)((nint)ptr + 4);
		}
		return CreateCompatibleDC(null);
	}

	internal unsafe static void CImageDestroy(ATL.CImage* b)
	{
		// A zero handle means no bitmap is attached, so calling this twice is harmless: the second
		// call does nothing.
		uint num = (uint)b->m_hBitmap;
		if (num != 0U)
		{
			// Every field is reset before DeleteObject runs, so the object reads as empty even
			// while the handle is freed. The transparent colour goes back to -1, not 0.
			uint h = num;
			b->m_hBitmap = 0;
			b->m_pBits = null;
			b->m_bitsPerPixel = 0;
			b->m_byteSpan = 0;
			b->m_pPalette = 0;
			b->m_iBPS = 0;
			b->m_iTransparentColor = -1;
			b->m_bHasAlphaChannel = 0;
			b->m_bDeleteTransparentColor = 0;
			DeleteObject(h);
		}
	}

	internal unsafe static void* CImageGetBits(ATL.CImage* b)
	{
		return b->m_pBits;
	}

	internal unsafe static int CImageGetByteSpan(ATL.CImage* b)
	{
		return b->m_byteSpan;
	}

	internal unsafe static int CImageGetBPS(ATL.CImage* b)
	{
		return b->m_iBPS;
	}

	internal unsafe static int CImageGetBitsPerPixel(ATL.CImage* b)
	{
		return b->m_bitsPerPixel;
	}

	/// <summary>
	/// The buffer is freed only when m_psz points somewhere other than the inline buffer at byte
	/// offset 4 of the object. The inline buffer belongs to the object and must not be passed to
	/// free.
	/// </summary>
	internal unsafe static void FreeConvertedString(ATL.aq* b)
	{
		char* ptr = b->m_psz;
		if ((nint)ptr != (nint)b + 4)
		{
			free((void*)ptr);
		}
	}

	/// <summary>
	/// A null source gives a null m_psz and no conversion. Otherwise the wide result goes into the
	/// 128-character inline buffer, or into a heap buffer when the string is longer.
	/// </summary>
	internal unsafe static void ConvertToWideString(ATL.aq* b, sbyte* psz, uint nCodePage)
	{
		if (psz == null)
		{
			b->m_psz = null;
			return;
		}
		// The length counts the terminator so that it is converted too. For example, a 10-byte
		// string gives num = 11, which fits in the inline buffer.
		int num = lstrlenA(psz) + 1;
		AllocConversionBuffer(&b->m_psz, num, (char*)((nint)b + 4), 128);
		if (0 == MultiByteToWideChar(nCodePage, 0U, psz, num, b->m_psz, num))
		{
			// 122 is ERROR_INSUFFICIENT_BUFFER, which a multibyte code page can cause when it
			// yields more wide characters than source bytes. The code then queries the exact size
			// with a null output and converts once more; any other failure, or a failed retry,
			// throws.
			if (GetLastError() == 122U)
			{
				int num2 = MultiByteToWideChar(nCodePage, 0U, psz, num, null, 0);
				AllocConversionBuffer(&b->m_psz, num2, (char*)((nint)b + 4), 128);
				if (0 != MultiByteToWideChar(nCodePage, 0U, psz, num, b->m_psz, num2))
				{
					return;
				}
			}
			ThrowLastWin32Error();
		}
	}

	/// <summary>
	/// ppBuff must hold either pszFixedBuffer or a heap block from this function, and the fixed
	/// buffer holds nFixedBufferLength characters. The new block is zero-filled and sized in 2-byte
	/// characters.
	/// </summary>
	internal unsafe static void AllocConversionBuffer(char** ppBuff, int nLength, char* pszFixedBuffer, int nFixedBufferLength)
	{
		if (ppBuff == null)
		{
			// -2147024809 is E_INVALIDARG; ThrowHResult turns it into an OLE exception, so none of these
			// checks return.
			ThrowHResult(-2147024809);
		}
		if (nLength < 0)
		{
			ThrowHResult(-2147024809);
		}
		if (pszFixedBuffer == null)
		{
			ThrowHResult(-2147024809);
		}
		char* ptr = *ppBuff;
		// The current buffer is on the heap. It is resized when the fixed buffer is too small;
		// otherwise it is freed and the fixed buffer is used again.
		if (ptr != pszFixedBuffer)
		{
			if (nLength > nFixedBufferLength)
			{
				// _recalloc keeps the old block alive when it fails, and the out-of-memory throw
				// follows.
				char* ptr2 = (char*)_recalloc(ptr, (uint)nLength, 2u);
				if (ptr2 == null)
				{
					ThrowHResult(-2147024882);
				}
				*ppBuff = ptr2;
			}
			else
			{
				free((void*)ptr);
				*ppBuff = pszFixedBuffer;
			}
		}
		else if (nLength > nFixedBufferLength)
		{
			*ppBuff = (char*)calloc((uint)nLength, 2u);
		}
		else
		{
			*ppBuff = pszFixedBuffer;
		}
		// This catches a failed calloc in the branch that starts from the fixed buffer.
		if (*ppBuff == null)
		{
			ThrowHResult(-2147024882);
		}
	}

	/// <summary>
	/// Turns the thread's last Win32 error into an HRESULT and throws it.
	/// </summary>
	internal static void ThrowLastWin32Error()
	{
		uint error = GetLastError();
		uint num;
		// A value that is zero or negative as an int passes through unchanged, so zero and values
		// that already carry the failure bit are not rewrapped.
		if ((int)error <= 0)
		{
			num = error;
		}
		else
		{
			// A positive code keeps its low 16 bits under the Win32 facility with the failure bit
			// set. For example, error 5 becomes 0x80070005.
			num = (error & 65535U) | 2147942400U;
		}
		ThrowHResult((int)num);
	}

	/// <summary>
	/// Every block gets an 8-byte header that links it into the list headed by m_pHead, so the list
	/// owner can walk and free all blocks together. The caller receives the address just past the
	/// header.
	/// </summary>
	internal unsafe static void* AllocateSafeBuffer(ATL._ATL_SAFE_ALLOCA_IMPL.ch* b, uint nRequestedSize)
	{
		uint num;
		// This guards the header addition against overflow. For example, a request of 100 mallocs
		// 108 bytes, while a request within 8 of uint.MaxValue throws E_INVALIDARG.
		if (uint.MaxValue - nRequestedSize >= 8U)
		{
			num = nRequestedSize + 8U;
		}
		else
		{
			ThrowHResult(-2147024809);
			num = 0U;
		}
		ATL._ATL_SAFE_ALLOCA_IMPL.ch.CAtlSafeAllocBufferNode* ptr = (ATL._ATL_SAFE_ALLOCA_IMPL.ch.CAtlSafeAllocBufferNode*)malloc(num);
		// A failed malloc returns null without throwing, and the list is left unchanged.
		if (ptr == null)
		{
			return null;
		}
		ptr->m_pNext = b->m_pHead;
		b->m_pHead = ptr;
		return (void*)((nint)ptr + 8);
	}

	/// <summary>
	/// On overflow E_INVALIDARG is returned and *ptResult is left untouched. For example,
	/// 0xFFFFFFF0 + 0x20 fails because only 15 remains below the maximum.
	/// </summary>
	internal unsafe static int CheckedAdd(uint* ptResult, uint tLeft, uint tRight)
	{
		if (uint.MaxValue - tLeft < tRight)
		{
			return -2147024809;
		}
		*ptResult = tLeft + tRight;
		return 0;
	}

	/// <summary>
	/// -2147024882 is E_OUTOFMEMORY and becomes an MFC memory exception. Every other code becomes
	/// an OLE exception carrying hr. Neither path returns to the caller.
	/// </summary>
	internal static void ThrowHResult(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	internal unsafe static CRuntimeClass* GetDialogBaibanClass()
	{
		return GetDialogClass();
	}

	/// <summary>
	/// Binds the three dialog buttons to their control IDs, so the members are subclassed when data
	/// exchange runs.
	/// </summary>
	internal unsafe static void DialogBaibanDoDataExchange(CDialogBaiban* b, CDataExchange* pDX)
	{
		DDX_Control(pDX, 4055, (CWnd*)(&b->nucBtnContinue));
		DDX_Control(pDX, 4053, (CWnd*)(&b->nucBtnBack));
		DDX_Control(pDX, 4054, (CWnd*)(&b->nucBtnClose));
	}

	internal unsafe static AFX_MSGMAP* GetDialogBaibanMessageMap(CDialogBaiban* b)
	{
		return cqk();
	}

	internal unsafe static void DestroyOrderInformationControl(COrderinfermation1* b)
	{
		DestroyWnd((CWnd*)b);
	}

	/// <summary>
	/// Builds the native holder that keeps a GC handle to a managed object, and stores it in
	/// g_pMyCardCut. If allocation fails, the global is set to null.
	/// </summary>
	internal unsafe static void CreateCardCutHolder()
	{
		ee* ptr = (ee*)@new(4U);
		ee* eeReturnValue;
		// flag stays false only if GCHandle.Alloc throws. In that case the finally block deletes
		// the half-built holder, so nothing leaks.
		bool flag = false;
		try
		{
			if (ptr != null)
			{
				// The handle is allocated with a null target. GetDrawtool returns null for this
				// holder until the handle has a target.
				ptr->m_ptr = ((IntPtr)GCHandle.Alloc(null)).ToPointer();
				eeReturnValue = ptr;
				flag = true;
			}
			else
			{
				eeReturnValue = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete((void*)ptr);
			}
		}
		g_pMyCardCut = eeReturnValue;
	}

	internal unsafe static CRuntimeClass* GetDialogCardPadClass()
	{
		return GetDialogClass();
	}

	/// <summary>
	/// Binds the thirteen card-pad buttons to their control IDs; control ID 1 goes to nucBtnClose.
	/// </summary>
	internal unsafe static void DialogCardPadDoDataExchange(CDialogCardPad* b, CDataExchange* pDX)
	{
		DDX_Control(pDX, 4102, (CWnd*)(&b->nucBtnRead_N));
		DDX_Control(pDX, 4103, (CWnd*)(&b->nucBtnRead));
		DDX_Control(pDX, 4104, (CWnd*)(&b->nucBtnReadOrder));
		DDX_Control(pDX, 4105, (CWnd*)(&b->nucBtnRAdd));
		DDX_Control(pDX, 4106, (CWnd*)(&b->nucBtnOrderAdd));
		DDX_Control(pDX, 4109, (CWnd*)(&b->nucBtnCaipiaoCard));
		DDX_Control(pDX, 4110, (CWnd*)(&b->nucBtnPiaojuFront));
		DDX_Control(pDX, 4111, (CWnd*)(&b->nucBtnPiaojuback));
		DDX_Control(pDX, 4112, (CWnd*)(&b->nucBtnDiejianCard));
		DDX_Control(pDX, 4113, (CWnd*)(&b->nucBtnCaigou));
		DDX_Control(pDX, 4107, (CWnd*)(&b->nucbtnTuihuo));
		DDX_Control(pDX, 4108, (CWnd*)(&b->nucBtnSale));
		DDX_Control(pDX, 1, (CWnd*)(&b->nucBtnClose));
	}

	internal unsafe static AFX_MSGMAP* GetDialogCardPadMessageMap(CDialogCardPad* b)
	{
		return crd();
	}

	internal unsafe static HBRUSH__* DialogCardPadOnCtlColor(CDialogCardPad* b, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		return dxu((CWnd*)b, pDC, pWnd, nCtlColor);
	}

	/// <summary>
	/// wParam 1 passes 1 to dxe for nine buttons, and 0 passes 0 to dxe for the same nine. Any
	/// other value changes nothing. nucbtnTuihuo, nucBtnSale, nucBtnCaipiaoCard and nucBtnClose are
	/// never touched, and the result is always 0.
	/// </summary>
	internal unsafe static int DialogCardPadOnShowButtons(CDialogCardPad* b, uint wParam, int lParam)
	{
		if (wParam == 1U)
		{
			dxe((CWnd*)(&b->nucBtnRead_N), 1);
			dxe((CWnd*)(&b->nucBtnRAdd), 1);
			dxe((CWnd*)(&b->nucBtnOrderAdd), 1);
			dxe((CWnd*)(&b->nucBtnPiaojuFront), 1);
			dxe((CWnd*)(&b->nucBtnRead), 1);
			dxe((CWnd*)(&b->nucBtnReadOrder), 1);
			dxe((CWnd*)(&b->nucBtnPiaojuback), 1);
			dxe((CWnd*)(&b->nucBtnDiejianCard), 1);
			dxe((CWnd*)(&b->nucBtnCaigou), 1);
		}
		else if (wParam == 0U)
		{
			dxe((CWnd*)(&b->nucBtnRead_N), 0);
			dxe((CWnd*)(&b->nucBtnRAdd), 0);
			dxe((CWnd*)(&b->nucBtnOrderAdd), 0);
			dxe((CWnd*)(&b->nucBtnPiaojuFront), 0);
			dxe((CWnd*)(&b->nucBtnRead), 0);
			dxe((CWnd*)(&b->nucBtnReadOrder), 0);
			dxe((CWnd*)(&b->nucBtnPiaojuback), 0);
			dxe((CWnd*)(&b->nucBtnDiejianCard), 0);
			dxe((CWnd*)(&b->nucBtnCaigou), 0);
		}
		return 0;
	}

	/// <summary>
	/// Only ntype 1 has an effect. Mode 1 passes 1 to dxe for seven buttons. Mode 2 passes 0 for
	/// six of them and keeps nucBtnRead at 1. crh runs after every call, whatever the values.
	/// </summary>
	internal unsafe static void DialogCardPadSetMode(CDialogCardPad* b, int nmode, int ntype)
	{
		if (nmode == 1)
		{
			if (ntype == 1)
			{
				dxe((CWnd*)(&b->nucBtnRead_N), 1);
				dxe((CWnd*)(&b->nucBtnRAdd), 1);
				dxe((CWnd*)(&b->nucbtnTuihuo), 1);
				dxe((CWnd*)(&b->nucBtnOrderAdd), 1);
				dxe((CWnd*)(&b->nucBtnSale), 1);
				dxe((CWnd*)(&b->nucBtnReadOrder), 1);
				dxe((CWnd*)(&b->nucBtnRead), 1);
			}
		}
		else if (nmode == 2 && ntype == 1)
		{
			dxe((CWnd*)(&b->nucBtnRead_N), 0);
			dxe((CWnd*)(&b->nucBtnRAdd), 0);
			dxe((CWnd*)(&b->nucbtnTuihuo), 0);
			dxe((CWnd*)(&b->nucBtnOrderAdd), 0);
			dxe((CWnd*)(&b->nucBtnSale), 0);
			dxe((CWnd*)(&b->nucBtnReadOrder), 0);
			dxe((CWnd*)(&b->nucBtnRead), 1);
		}
		crh(b);
	}

	/// <summary>
	/// A default result of 1 (HTCLIENT) is reported as 2 (HTCAPTION), so dragging anywhere in the
	/// client area moves the window like a title bar. All other hit codes pass through unchanged.
	/// </summary>
	internal unsafe static int DialogCardPadOnNcHitTest(CDialogCardPad* b, CPoint point)
	{
		uint num = (uint)WndDefault((CWnd*)b);
		int result;
		if (1U == num)
		{
			result = 2;
		}
		else
		{
			result = (int)num;
		}
		return result;
	}

	internal unsafe static void DialogCardPadOnSysCommand(CDialogCardPad* b, uint nID, int lParam)
	{
		WndDefault((CWnd*)b);
	}

	/// <summary>
	/// Casts the holder's GC handle target to the drawing-tool interface. A handle whose target is
	/// still null yields null.
	/// </summary>
	internal unsafe static DrawtoolInterfacelib.DrawtoolInterface GetDrawtool(ee* b)
	{
		return (DrawtoolInterfacelib.DrawtoolInterface)((GCHandle)new IntPtr(b->m_ptr)).Target;
	}

	internal unsafe static int IsWndVisible(CWnd* b)
	{
		return IsWindowVisible(b->m_hWnd);
	}

	internal unsafe static int DeleteFile(sbyte* lpFileName)
	{
		return DeleteFileA(lpFileName);
	}

	internal unsafe static long cst(long* _Time)
	{
		return _time64(_Time);
	}

	internal unsafe static void csu(CDialogFirstAqDlg* b)
	{
		ebt((CDialog*)b);
	}

	internal unsafe static CRuntimeClass* GetDialogPadDeskClass()
	{
		return GetDialogClass();
	}

	internal unsafe static void DialogPadDeskDoDataExchange(CDialogPadDesk* b, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* GetDialogPadDeskMessageMap(CDialogPadDesk* b)
	{
		return ctc();
	}

	internal unsafe static void ftime(timeb* _Tmb)
	{
		_ftime64((__timeb64*)_Tmb);
	}

	internal unsafe static void CreatePenHolder()
	{
		ee* ptr = (ee*)@new(4U);
		ee* eeReturnValue;
		bool flag = false;
		try
		{
			if (ptr != null)
			{
				ptr->m_ptr = ((IntPtr)GCHandle.Alloc(null)).ToPointer();
				eeReturnValue = ptr;
				flag = true;
			}
			else
			{
				eeReturnValue = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete((void*)ptr);
			}
		}
		g_pMypen = eeReturnValue;
	}

	internal unsafe static CRuntimeClass* GetDialogPenClass()
	{
		return GetDialogClass();
	}

	internal unsafe static void DialogPenDoDataExchange(CDialogPen* b, CDataExchange* pDX)
	{
		DDX_Control(pDX, 4001, (CWnd*)(&b->nucBtnErase));
		DDX_Control(pDX, 4000, (CWnd*)(&b->nucBtnCleanAll));
		DDX_Control(pDX, 4002, (CWnd*)(&b->nucBtnQuit));
		DDX_Control(pDX, 4003, (CWnd*)(&b->nucBtnSave));
		DDX_Control(pDX, 4004, (CWnd*)(&b->nucBtnTouming));
		DDX_Control(pDX, 4005, (CWnd*)(&b->nucBtnLookAgain));
		DDX_Control(pDX, 4015, (CWnd*)(&b->nucBtnThick));
		DDX_Control(pDX, 4014, (CWnd*)(&b->nucBtnMid));
		DDX_Control(pDX, 4013, (CWnd*)(&b->nucBtnThin));
		DDX_Control(pDX, 4123, (CWnd*)(&b->nucBtnBlue));
		DDX_Control(pDX, 4121, (CWnd*)(&b->nucBtnRed));
		DDX_Control(pDX, 4122, (CWnd*)(&b->nucBtnBlack));
	}

	internal unsafe static AFX_MSGMAP* GetDialogPenMessageMap(CDialogPen* b)
	{
		return cto();
	}

	/// <summary>
	/// num starts at -1, and ~(-1) is 0. The method returns 0 when default creation succeeds and -1
	/// when it reports -1, which aborts window creation.
	/// </summary>
	internal unsafe static int DialogPenOnCreate(CDialogPen* b, tagCREATESTRUCTA* lpCreateStruct)
	{
		int num = -1;
		if (WndDefault((CWnd*)b) != -1)
		{
			num = ~num;
		}
		return num;
	}

	internal unsafe static int DialogPenOnNcHitTest(CDialogPen* b, CPoint point)
	{
		uint num = (uint)WndDefault((CWnd*)b);
		int result;
		if (1U == num)
		{
			result = 2;
		}
		else
		{
			result = (int)num;
		}
		return result;
	}

	/// <summary>
	/// With a parent set and m_nColorOrBoard 1, wParam is posted on to m_hWnd0, and IDs 21–23 and
	/// 11–16 restyle three buttons. Without a parent, the drawing tool is driven directly. Every
	/// path returns 1.
	/// </summary>
	internal unsafe static int DialogPenOnCommand(CDialogPen* b, uint wParam, int lParam)
	{
		if (b->p_pParents != 0)
		{
			if (b->m_nColorOrBoard == 1)
			{
				PostMessageA(b->m_hWnd0, 3288U, wParam, 0);
				// IDs 21, 22 and 23 set isclick to 1, 2 and 3, the same values the local branch
				// sets for those IDs.
				if (wParam == 21U)
				{
					b->isclick = 1;
					ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4135, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 13670951U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 13670951U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4042, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 6710372U, 1);
				}
				else if (wParam == 22U)
				{
					b->isclick = 2;
					ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4135, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 13670951U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 13670951U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4042, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 6710372U, 1);
				}
				else if (wParam == 23U)
				{
					b->isclick = 3;
					ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4135, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 13670951U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 13670951U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4042, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 6710372U, 1);
				}
				else if ((int)wParam >= 11 && (int)wParam <= 16)
				{
					ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4135, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 13670951U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 13670951U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
					ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4042, 0);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 6710372U, 1);
					ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 6710372U, 1);
				}
			}
		}
		else
		{
			// Subtracting 11 maps wParam 11–16 to colours, 21–23 to pen widths, and 31–33 to
			// eraser actions. Values below 11 go negative and match no case.
			switch ((int)wParam - 11)
			{
			// wParam 11–16 set sel to 1–6 and pass that number to SetPenColor. Each case first
			// creates a pen or a blackboard according to m_nColorOrBoard, with 10 ms pauses around
			// it. For example, wParam 12 gives sel 2 and SetPenColor(2).
			case 0:
			{
				b->sel = 1;
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenColor(1);
				break;
			}
			case 1:
			{
				b->sel = 2;
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenColor(2);
				break;
			}
			case 2:
			{
				b->sel = 3;
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenColor(3);
				break;
			}
			case 3:
			{
				b->sel = 4;
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenColor(4);
				break;
			}
			case 4:
			{
				b->sel = 5;
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenColor(5);
				break;
			}
			case 5:
			{
				b->sel = 6;
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenColor(6);
				break;
			}
			case 6:
				break;
			case 7:
				break;
			case 8:
				break;
			case 9:
				break;
			// Widths run in reverse: wParam 21 sets width 3, 22 sets width 2, and 23 sets width 1.
			// isclick records 1, 2 or 3 in wParam order.
			case 10:
			{
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenWidth(3);
				b->isclick = 1;
				break;
			}
			case 11:
			{
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenWidth(2);
				b->isclick = 2;
				break;
			}
			case 12:
			{
				Sleep(10U);
				int num = b->m_nColorOrBoard;
				if (num == 1)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatePen();
				}
				else if (num == 2)
				{
					Module1.GetDrawtool(Module1.g_pMypen).CreatBlackBoard();
				}
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).SetPenWidth(1);
				b->isclick = 3;
				break;
			}
			case 13:
				break;
			case 14:
				break;
			case 15:
				break;
			case 16:
				break;
			case 17:
				break;
			case 18:
				break;
			case 19:
				break;
			case 20:
				// wParam 31 and 32 create eraser kinds 1 and 2, and wParam 33 erases the page.
				// m_EReaserState records 1, 2 or 3 respectively.
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).CreatEraser(1);
				b->m_EReaserState = 1;
				break;
			case 21:
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).CreatEraser(2);
				b->m_EReaserState = 2;
				break;
			case 22:
				Sleep(10U);
				Module1.GetDrawtool(Module1.g_pMypen).EraserPage(1);
				b->m_EReaserState = 3;
				break;
			}
		}
		return 1;
	}

	/// <summary>
	/// Posts command 50 to m_hWnd0 and gives nucBtnBlue icon 4135 with the first colour value.
	/// nucBtnQuit and nucBtnRed get their plain icons with the second value, the same styling the
	/// parent branch of DialogPenOnCommand applies.
	/// </summary>
	internal unsafe static void cun(CDialogPen* b)
	{
		PostMessageA(b->m_hWnd0, 3288U, 50U, 0);
		ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4135, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 13670951U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 13670951U, 1);
		ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
		ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4042, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 6710372U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 6710372U, 1);
	}

	/// <summary>
	/// Posts command 32 and swaps the styling used by cun and cup: nucBtnRed takes icon 4134 with
	/// the colour value those methods give nucBtnBlue, while nucBtnBlue takes icon 4131 with the
	/// plain value.
	/// </summary>
	internal unsafe static void cuo(CDialogPen* b)
	{
		PostMessageA(b->m_hWnd0, 3288U, 32U, 0);
		ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4131, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 6710372U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 6710372U, 1);
		ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
		ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4134, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 13670951U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 13670951U, 1);
	}

	/// <summary>
	/// Posts command 39 and then applies the same button styling as cun.
	/// </summary>
	internal unsafe static void cup(CDialogPen* b)
	{
		PostMessageA(b->m_hWnd0, 3288U, 39U, 0);
		ButtonSetIcon((CButtonST*)(&b->nucBtnBlue), 4135, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 3, 13670951U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnBlue), 1, 13670951U, 1);
		ButtonSetIcon((CButtonST*)(&b->nucBtnQuit), 4040, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 3, 6710372U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnQuit), 1, 6710372U, 1);
		ButtonSetIcon((CButtonST*)(&b->nucBtnRed), 4042, 0);
		ButtonSetColor((CButtonST*)(&b->nucBtnRed), 3, 6710372U, 1);
		ButtonSetColor((CButtonST*)(&b->nucBtnRed), 1, 6710372U, 1);
	}

	/// <summary>
	/// 61536 is SC_CLOSE. A close command with lParam 0 is routed to cui instead of the default
	/// handling; every other system command goes to WndDefault.
	/// </summary>
	internal unsafe static void DialogPenOnSysCommand(CDialogPen* b, uint nID, int lParam)
	{
		if (nID == 61536U && lParam == 0)
		{
			cui(b);
		}
		else
		{
			WndDefault((CWnd*)b);
		}
	}

	internal unsafe static long cus(long* _Time)
	{
		return _time64(_Time);
	}

	internal unsafe static CRuntimeClass* GetDialogPenBKClass()
	{
		return GetDialogClass();
	}

	internal unsafe static void DialogPenBKDoDataExchange(CDialogPenBK* b, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* GetDialogPenBKMessageMap(CDialogPenBK* b)
	{
		return cva();
	}

	/// <summary>
	/// Follows the same rule as DialogPenOnCreate: it returns 0 when default creation succeeds and
	/// -1 otherwise.
	/// </summary>
	internal unsafe static int DialogPenBKOnCreate(CDialogPenBK* b, tagCREATESTRUCTA* lpCreateStruct)
	{
		int num = -1;
		if (WndDefault((CWnd*)b) != -1)
		{
			num = ~num;
		}
		return num;
	}

	/// <summary>
	/// Turns client-area hits into caption hits in the same way as the card-pad handler, so the
	/// window can be dragged by its body.
	/// </summary>
	internal unsafe static int DialogPenBKOnNcHitTest(CDialogPenBK* b, CPoint point)
	{
		uint num = (uint)WndDefault((CWnd*)b);
		int result;
		if (1U == num)
		{
			result = 2;
		}
		else
		{
			result = (int)num;
		}
		return result;
	}

	/// <summary>
	/// eaz runs first with the previous focus window. The int stored at byte offset 116 of the
	/// dialog object is then passed to dxf.
	/// </summary>
	internal unsafe static void DialogPenBKOnSetFocus(CDialogPenBK* b, CWnd* pOldWnd)
	{
		eaz((CWnd*)b, pOldWnd);
		dxf(*(int*)((nint)b + 116));
	}
}
