/*
 * Thin wrappers that pass MFC objects to Win32 calls by reading raw handles at fixed offsets, such
 * as the int at +32 of a window or at +4 of a device context or GDI object. The file also holds
 * bounds-checked int array helpers, menu drawing that picks a routine by shell type, and message
 * handlers for two owner-drawn button types. Button handlers share flags stored inside the button
 * object: what ButtonPreSubclassWindow records there changes how ButtonOnGetDlgCode and
 * ButtonOnSetCheck behave, and several handlers clear the same flag at +92 and repaint.
 * IsNewShell, IsPlainXpShell and DrawMenuItem read whatever InitShellType last stored in
 * shellType. Array serialization settles the element count first, then SerializeIntElements moves
 * the data in chunks.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Passes the address of cfw to _atexit_m; RegisterStaticDestructorB does the same with chn.
    /// </summary>
    internal static unsafe void RegisterStaticDestructorA()
    {
        _atexit_m(&cfw);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringEquals(ATL.ao* str1, sbyte* psz2)
    {
        // A dwn result of 0 maps to true; any other value, negative or positive, maps to false.
        return dwn(str1, psz2) == 0;
    }

    internal static unsafe CWnd* GetDesktopWnd()
    {
        // GetDesktopWindow's raw handle goes through dxc, and the pointer dxc returns is handed
        // back unchanged.
        return dxc(GetDesktopWindow());
    }

    internal static unsafe tagRECT* RectToTagRect(CRect* rect)
    {
        // Reinterprets the pointer without copying, relying on CRect starting with the left, top,
        // right and bottom ints that RectWidth and RectHeight read.
        return (tagRECT*)rect;
    }

    internal static unsafe int CreateDialogFromId(CDialog* dialog, uint nIDTemplate, CWnd* pParentWnd)
    {
        // The template id is narrowed to 16 bits before cgd sees it, so 65537 arrives as 1.
        return cgd(dialog, (ushort)nIDTemplate, pParentWnd);
    }

    internal static unsafe void* AllocateObject(uint nSize)
    {
        return @new(nSize);
    }

    internal static unsafe int ShowMessageBox(CWnd* window, sbyte* lpszText, sbyte* lpszCaption, uint nType)
    {
        return dwz(window, lpszText, lpszCaption, nType);
    }

    internal static unsafe int RedrawWnd(CWnd* window, tagRECT* lpRectUpdate, CRgn* prgnUpdate, uint flags)
    {
        void* region;

        if (prgnUpdate == null)
            region = null;
        else
            region = (void*)*(int*)((nint)prgnUpdate + 4);

        // The int at offset 32 of the window object is passed where the window handle is expected,
        // here and in GetWndRect, the modal-state pair and the button handlers. A null region
        // pointer passes a null region; otherwise the int at offset 4 of the CRgn is passed.
        return RedrawWindow(*(int*)((nint)window + 32), lpRectUpdate, (HRGN__*)region, flags);
    }

    internal static unsafe void GetWndRect(CWnd* window, tagRECT* lpRect)
    {
        GetWindowRect(*(int*)((nint)window + 32), lpRect);
    }

    internal static unsafe void DoDataExchangeDefault(CWnd* window, CDataExchange* pDX)
    {
    }

    internal static unsafe void BeginModalState(CWnd* window)
    {
        // EnableWindow with 0 disables the window; EndModalState passes 1 to re-enable it, so the
        // two calls bracket the modal span.
        EnableWindow(*(int*)((nint)window + 32), 0);
    }

    internal static unsafe void EndModalState(CWnd* window)
    {
        EnableWindow(*(int*)((nint)window + 32), 1);
    }

    internal static unsafe int RectWidth(CRect* rect)
    {
        // Width is right (offset 8) minus left (offset 0). For a rect (10, 20, 110, 70) this gives
        // 100, and RectHeight gives 70 - 20 = 50. When right is less than left, the negative
        // result is returned as-is.
        return *(int*)((nint)rect + 8) - *(int*)rect;
    }

    internal static unsafe int RectHeight(CRect* rect)
    {
        return *(int*)((nint)rect + 12) - *(int*)((nint)rect + 4);
    }

    internal static unsafe CRect* InitRect(CRect* rect)
    {
        // Returns the pointer without touching the fields, so the four ints keep whatever they
        // held; the five-argument overload is the one that writes them.
        return rect;
    }

    internal static unsafe void SerializeObjectDefault(CObject* obj, CArchive* ar)
    {
    }

    internal static unsafe void AssertObjectValid(CObject* obj)
    {
    }

    internal static unsafe void DumpObject(CObject* obj, CDumpContext* dc)
    {
    }

    internal static unsafe void FreeObject(void* p)
    {
        delete(p);
    }

    /// <summary>
    /// Casts the control to CWnd and hands it to DestroyWnd; DestroyClientAnswerControl follows the
    /// same path.
    /// </summary>
    internal static unsafe void DestroyAnswerQuestionControl(CAnswerquestiontoctrl1* control)
    {
        DestroyWnd((CWnd*)control);
    }

    internal static unsafe CRuntimeClass* GetAnswerQuestionControlClass()
    {
        return GetWndClass();
    }

    internal static unsafe void RegisterStaticDestructorB()
    {
        _atexit_m(&chn);
    }

    internal static void InitShellType()
    {
        // Stores IsShellType's result in the static shellType, which the shell tests and
        // DrawMenuItem read on every call.
        shellType = IsShellType();
    }

    internal static unsafe void DestroyArray(cp* array)
    {
        // All three DestroyArray overloads cast their argument to CPtrArray* and pass it to dzr,
        // so they differ only in parameter type.
        dzr((CPtrArray*)array);
    }

    internal static unsafe CRuntimeClass* GetPtrArrayClass()
    {
        return dzq();
    }

    internal static unsafe void DestroyArray(cq* array)
    {
        dzr((CPtrArray*)array);
    }

    internal static int IsNewShell()
    {
        int result;

        // Returns 1 for Win95 and any Win32Type ordered after it, and 0 for values ordered before
        // Win95.
        if (shellType < Win32Type.Win95)
            result = 0;
        else
            result = 1;

        return result;
    }

    internal static int IsPlainXpShell()
    {
        // Returns 1 only when shellType is WinXP and cjn() returns 0. DrawMenuItem uses the same
        // test to choose xpDrawMode over drawMode.
        if (shellType == Win32Type.WinXP)
        {
            int result;

            if (cjn() == 0)
                result = 1;
            else
                result = 0;

            return result;
        }
        return 0;
    }

    internal static unsafe void SetMenuDataWideString(BCMenuData* menuData, char* szWideString)
    {
        // The int at the start of menuData is passed to dyg before it is overwritten, including
        // when the new string is null and the field is set to 0.
        dyg(*(int*)menuData);
        if (szWideString == null)
        {
            *(int*)menuData = 0;
            return;
        }

        char* end = szWideString;
        // Scans for the terminating 16-bit zero; the pointer difference then counts characters,
        // not bytes.
        while (*(short*)end != 0)
            end++;

        uint charCount = (uint)(int)((end - szWideString) * 2 + 2);
        uint byteCount;

        // A value above 2147483647 would overflow when doubled, so the byte count is clamped to
        // uint.MaxValue instead of wrapping to a small number.
        if (charCount <= 2147483647u)
            byteCount = charCount << 1;
        else
            byteCount = uint.MaxValue;

        // dzo's result is stored even when it is null, so a failed allocation leaves the field at
        // 0 and the copy is skipped.
        void* buffer = dzo(byteCount);
        *(int*)menuData = (int)buffer;
        if (buffer != null)
        {
            short* source = (short*)szWideString;
            short* target = (short*)buffer;
            short value;

            // Copies 16-bit units up to and including the terminator, so the stored copy is itself
            // terminated.
            do
            {
                value = *source++;
                *target++ = value;
            }
            while (value != 0);
        }
    }

    internal static unsafe void DrawMenuItem(BCMenu* menu, tagDRAWITEMSTRUCT* drawItem)
    {
        // RASTERCAPS (38) with RC_PALETTE (256) marks a palette-based device. Such devices always
        // take the DrawMenuItemClassic path, whatever the style flags say.
        if ((GetDeviceCaps(*(int*)((nint)dwu(*(int*)((nint)drawItem + 24)) + 8), 38) & 256) != 0)
            DrawMenuItemClassic(menu, drawItem);
        else if (shellType == Win32Type.WinXP && cjn() == 0)
        {
            // On XP, when cjn() returns 0, xpDrawMode picks the drawing routine. On every other shell
            // drawMode does.
            if (xpDrawMode == 1u)
                DrawMenuItemXp(menu, drawItem);
            else
                DrawMenuItemClassic(menu, drawItem);
        }
        else if (drawMode == 1u)
        {
            DrawMenuItemXp(menu, drawItem);
        }
        else
        {
            DrawMenuItemClassic(menu, drawItem);
        }
    }

    internal static uint LightenColor(uint col, double factor)
    {
        // Only factors in (0, 1] change the color; 0, negative factors and factors above 1 return
        // col untouched, including its top byte.
        if (factor > 0d && factor <= 1d)
        {
            byte blue, green;
            byte red = (byte)col;
            green = (byte)(col >> 8);
            blue = (byte)(col >> 16);
            // Each channel moves toward 255 by factor times its remaining distance, and the
            // fraction is truncated. For 0x000080 with factor 0.5, red becomes 128 + 63.5 = 191,
            // and green and blue become 127.5, truncated to 127, giving 0x7F7FBF. The rebuilt
            // value keeps only the low 24 bits.
            col = (((uint)((255 - blue) * factor + blue) & 255u) << 8 | (uint)((255 - green) * factor + green) & 255u) << 8 | (uint)((255 - red) * factor + red) & 255u;
        }

        return col;
    }

    internal static unsafe int LoadMenuResource(BCMenu* menu, int nResource)
    {
        // The resource id is narrowed to 16 bits before ciq receives it.
        return ciq(menu, (ushort)nResource);
    }

    internal static unsafe void DestroyArray(cr* array)
    {
        dzr((CPtrArray*)array);
    }

    internal static unsafe ushort GetDibColorCount(tagBITMAPINFOHEADER* lpBitmap)
    {
        // A nonzero used-colors value at offset 32 wins outright; only when it is 0 does the bit
        // count at offset 14 decide.
        uint colorsUsed = (uint)(*(int*)((nint)lpBitmap + 32));

        if (colorsUsed != 0u)
            return (ushort)colorsUsed;

        int bitCount = *(ushort*)((nint)lpBitmap + 14);

        // 1, 4 and 8 bits per pixel give 2, 16 and 256 colors; any other depth, such as 24, gives
        // 0.
        switch (bitCount)
        {
            case 1:
                return 2;

            case 4:
                return 16;

            case 8:
                return 256;

            default:
                return 0;
        }
    }

    internal static unsafe HBITMAP__* LoadSysColorBitmapResource(int nResourceId)
    {
        ushort resourceId = (ushort)nResourceId;
        // The module named by AfxFindResourceHandle is searched first. If the bitmap is not there,
        // the search retries with a null module and instance is cleared to match, so LoadResource
        // and AfxLoadSysColorBitmap use the module where the resource was found.
        HINSTANCE__* instance = AfxFindResourceHandle(resourceId, 2);
        HRSRC__* resource = FindResourceA(instance, resourceId, 2);

        if (resource == null)
        {
            instance = null;
            resource = FindResourceA(null, resourceId, 2);
            if (resource == null)
                return null;
        }

        void* global = LoadResource(instance, resource);
        if (global == null)
            return null;

        tagBITMAPINFOHEADER* header = (tagBITMAPINFOHEADER*)LockResource(global);
        if (header == null)
            return null;

        // The header is read while the resource is locked; FreeResource comes only after
        // GetDibColorCount has finished reading it.
        ushort colorCount = GetDibColorCount(header);

        FreeResource(global);

        // Only 16-color bitmaps reach AfxLoadSysColorBitmap; any other count, including 0 for a
        // 24-bit image, returns null.
        if (colorCount != 16)
            return null;

        return AfxLoadSysColorBitmap(instance, resource, 0);
    }

    internal static unsafe CMenu* GetMenuSubMenu(BCMenu* menu, int nPos)
    {
        // The int at offset 4 of the menu is passed to GetSubMenu as the menu handle, and dzm
        // receives the handle it returns.
        return dzm(GetSubMenu(*(int*)((nint)menu + 4), nPos));
    }

    internal static unsafe BCMenuData** ElementAt(cq* array, int nIndex)
    {
        // Accepts 0 <= nIndex < the count at offset 8 and returns the address of element nIndex in
        // the buffer whose address is at offset 4. With the buffer at 0x1000, index 3 yields
        // 0x100C. Any other index goes to AfxThrowInvalidArgException.
        if (nIndex >= 0 && nIndex < *(int*)((nint)array + 8))
            return (BCMenuData**)(nIndex * 4 + *(int*)((nint)array + 4));

        AfxThrowInvalidArgException();
        // Reached only if AfxThrowInvalidArgException returns.
        return null;
    }

    internal static unsafe int* ElementAt(at* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)array + 8))
            return (int*)(nIndex * 4 + *(int*)((nint)array + 4));

        AfxThrowInvalidArgException();
        return null;
    }

    internal static unsafe void SerializeIntArray(at* array, CArchive* ar)
    {
        // Bit 0 of the int at offset 24 of the archive picks the direction, and
        // SerializeIntElements tests the same bit to choose between dys and dyr.
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            dyu(ar, (uint)(*(int*)((nint)array + 8)));
        }
        else
        {
            // With the bit set, dyt supplies a count that ckb receives along with -1. The buffer
            // address and count are read only after ckb returns, so the element pass uses whatever
            // ckb left at offsets 4 and 8.
            uint count = dyt(ar);
            ckb(array, (int)count, -1);
        }

        SerializeIntElements(ar, (int*)*(int*)((nint)array + 4), *(int*)((nint)array + 8));
    }

    internal static unsafe void RemoveIntRange(ct* array, int nIndex, int nCount)
    {
        // upperBound is computed before the checks. If nIndex + nCount overflows it wraps negative
        // and fails both upperBound >= nIndex and upperBound >= nCount.
        int upperBound = nIndex + nCount;

        if (nIndex >= 0 && nCount >= 0)
        {
            int size = *(int*)((nint)array + 8);

            if (upperBound <= size && upperBound >= nIndex && upperBound >= nCount)
            {
                // Shifts the elements after the removed range down over it. For size 10, nIndex 2
                // and nCount 3, elements 5 to 9 move to 2 to 6 and the size becomes 7. When the
                // range ends at the last element nothing is moved.
                int moveCount = size - upperBound;
                if (moveCount != 0)
                {
                    uint moveBytes = (uint)(moveCount * 4);
                    int data = *(int*)((nint)array + 4);
                    // The destination size passed is the moved byte count itself, so
                    // CheckedMemmove sees a buffer that fits exactly.
                    CheckedMemmove((void*)(nIndex * 4 + data), moveBytes, (void*)(upperBound * 4 + data), moveBytes);
                }

                *(int*)((nint)array + 8) = *(int*)((nint)array + 8) - nCount;
                return;
            }
        }

        // Negative arguments or a range past the end reach here and throw before the array is
        // changed.
        AfxThrowInvalidArgException();
    }

    internal static unsafe void SerializeIntArray(ct* array, CArchive* ar)
    {
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            dyu(ar, (uint)(*(int*)((nint)array + 8)));
        }
        else
        {
            uint count = dyt(ar);
            ckd(array, (int)count, -1);
        }

        SerializeIntElements(ar, (int*)*(int*)((nint)array + 4), *(int*)((nint)array + 8));
    }

    internal static unsafe void SerializeIntElements(CArchive* ar, int* pElements, int nCount)
    {
        // A null buffer is accepted only when nCount is 0, in which case neither loop runs.
        if (nCount != 0 && pElements == null)
            AfxThrowInvalidArgException();

        // 536870911 elements times 4 is 2147483644 bytes, the largest multiple of 4 not above
        // int.MaxValue, so no byte count passed to dys or dyr exceeds it. 600000000 elements go as
        // 536870911 and then 63129089.
        const uint maxChunk = 536870911u;
        uint remaining = (uint)nCount;
        int* current = pElements;

        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            while (remaining > 0u)
            {
                uint chunk = remaining < maxChunk ? remaining : maxChunk;

                dys(ar, (void*)current, chunk * 4u);
                remaining -= chunk;
                current += chunk;
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining < maxChunk ? remaining : maxChunk;
                uint byteCount = chunk * 4u;

                // A short count from dyr stops the loop with AfxThrowArchiveException; elements in
                // earlier chunks have already been filled.
                if (dyr(ar, (void*)current, byteCount) != byteCount)
                {
                    AfxThrowArchiveException(3, 0);
                    return;
                }

                remaining -= chunk;
                current += chunk;
            }
        }
    }

    internal static unsafe int DcEscape(CDC* dc, int nEscape, int nCount, sbyte* lpszInData, void* lpOutData)
    {
        // The int at offset 4 of the CDC is passed as the device context here and in the other
        // text and drawing wrappers; DcGetBkMode reads offset 8 instead.
        return Escape(*(int*)((nint)dc + 4), nEscape, nCount, lpszInData, lpOutData);
    }

    internal static unsafe int DcDrawTextEx(CDC* dc, sbyte* lpszString, int nCount, tagRECT* lpRect, uint nFormat, tagDRAWTEXTPARAMS* lpDTParams)
    {
        return DrawTextExA(*(int*)((nint)dc + 4), lpszString, nCount, lpRect, nFormat, lpDTParams);
    }

    internal static unsafe CSize* DcTabbedTextOut(CDC* dc, CSize* size, int x, int y, sbyte* lpszString, int nCount, int nTabPositions, int* lpnTabStopPositions, int nTabOrigin)
    {
        // TabbedTextOutA packs the width in the low word and the height in the high word. Each
        // half is sign-extended through short, so 0x00140050 yields 80 by 20.
        uint extent = (uint)TabbedTextOutA(*(int*)((nint)dc + 4), x, y, lpszString, nCount, nTabPositions, lpnTabStopPositions, nTabOrigin);
        *(int*)size = (short)extent;
        *(int*)((nint)size + 4) = (short)(extent >> 16);
        return size;
    }

    internal static unsafe int DcExtTextOut(CDC* dc, int x, int y, uint nOptions, tagRECT* lpRect, sbyte* lpszString, uint nCount, int* lpDxWidths)
    {
        return ExtTextOutA(*(int*)((nint)dc + 4), x, y, nOptions, lpRect, lpszString, nCount, lpDxWidths);
    }

    internal static unsafe int DcTextOut(CDC* dc, int x, int y, sbyte* lpszString, int nCount)
    {
        return TextOutA(*(int*)((nint)dc + 4), x, y, lpszString, nCount);
    }

    internal static unsafe int DcRectVisible(CDC* dc, tagRECT* lpRect)
    {
        return RectVisible(*(int*)((nint)dc + 4), lpRect);
    }

    internal static unsafe int DcPtVisible(CDC* dc, int x, int y)
    {
        return PtVisible(*(int*)((nint)dc + 4), x, y);
    }

    internal static unsafe void CheckedMemcpy(void* destination, uint destinationSize, void* source, uint count)
    {
        // Results 0 and 80 count as success, 12 throws a memory exception, and any other code
        // throws an invalid-argument exception. CheckedMemmove maps memmove_s results the same
        // way.
        int error = memcpy_s(destination, destinationSize, source, count);

        if (error == 0 || error == 80)
            return;

        if (error == 12)
            AfxThrowMemoryException();

        AfxThrowInvalidArgException();
    }

    internal static unsafe void CheckedMemmove(void* destination, uint destinationSize, void* source, uint count)
    {
        int error = memmove_s(destination, destinationSize, source, count);

        if (error == 0 || error == 80)
            return;

        if (error == 12)
            AfxThrowMemoryException();

        AfxThrowInvalidArgException();
    }

    internal static unsafe int DcDrawText(CDC* dc, sbyte* lpszString, int nCount, tagRECT* lpRect, uint nFormat)
    {
        return DrawTextA(*(int*)((nint)dc + 4), lpszString, nCount, lpRect, nFormat);
    }

    internal static unsafe int DcGetBkMode(CDC* dc)
    {
        return GetBkMode(*(int*)((nint)dc + 8));
    }

    internal static unsafe CRect* InitRect(CRect* rect, int left, int top, int right, int bottom)
    {
        *(int*)rect = left;
        *(int*)((nint)rect + 4) = top;
        *(int*)((nint)rect + 8) = right;
        *(int*)((nint)rect + 12) = bottom;
        return rect;
    }

    /// <summary>
    /// A null CBitmap gives a null handle instead of a read at offset 4; DcFillRect, DcBitBlt,
    /// DcSelectBitmap and DcCreateCompatible treat null the same way.
    /// </summary>
    internal static unsafe HBITMAP__* GetBitmapHandle(CBitmap* bitmap)
    {
        int handle;

        if (bitmap == null)
            handle = 0;
        else
            handle = *(int*)((nint)bitmap + 4);

        return (HBITMAP__*)handle;
    }

    internal static unsafe HINSTANCE__* GetIsolatedModuleHandle(CDllIsolationWrapperBase* wrapper)
    {
        // The handle at offset 4 acts as a cache: once it is nonzero, later calls return it
        // without any lookup.
        if (*(int*)((nint)wrapper + 4) == 0)
        {
            ATL.ap* moduleName = (ATL.ap*)((nint)wrapper + 12);
            // A module already in the process is used first. LoadLibraryA runs only when
            // GetModuleHandleA finds none, and only then is the byte at offset 8 written: 1 if the
            // load worked, 0 if not. If both fail the cached handle stays 0, so the next call
            // tries again.
            HINSTANCE__* module = GetModuleHandleA(dzu(moduleName));
            *(int*)((nint)wrapper + 4) = (int)module;
            if (module == null)
            {
                HINSTANCE__* loaded = LoadLibraryA(dzu(moduleName));
                *(int*)((nint)wrapper + 4) = (int)loaded;

                int loadedFlag;

                if (loaded == null)
                    loadedFlag = 0;
                else
                    loadedFlag = 1;

                *(sbyte*)((nint)wrapper + 8) = (sbyte)loadedFlag;
            }
        }

        return (HINSTANCE__*)*(int*)((nint)wrapper + 4);
    }

    internal static unsafe CPoint* InitPoint(CPoint* point, int initX, int initY)
    {
        *(int*)point = initX;
        *(int*)((nint)point + 4) = initY;
        return point;
    }

    internal static unsafe void SetRectCoords(CRect* rect, int x1, int y1, int x2, int y2)
    {
        SetRect((tagRECT*)rect, x1, y1, x2, y2);
    }

    internal static unsafe int CreatePenObject(CPen* pen, int nPenStyle, int nWidth, uint crColor)
    {
        // The new handle from CreatePen goes straight to dzz together with the pen object, and
        // dzz's result is returned; CreateSolidBrushObject does the same with CreateSolidBrush.
        return dzz((CGdiObject*)pen, (void*)CreatePen(nPenStyle, nWidth, crColor));
    }

    internal static unsafe void DcFillRect(CDC* dc, tagRECT* lpRect, CBrush* pBrush)
    {
        void* brush;

        if (pBrush == null)
            brush = null;
        else
            brush = (void*)*(int*)((nint)pBrush + 4);

        FillRect(*(int*)((nint)dc + 4), lpRect, (HBRUSH__*)brush);
    }

    internal static unsafe int CreateSolidBrushObject(CBrush* brush, uint crColor)
    {
        return dzz((CGdiObject*)brush, (void*)CreateSolidBrush(crColor));
    }

    internal static unsafe int DcBitBlt(CDC* dc, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, uint dwRop)
    {
        HDC__* sourceHdc;

        if (pSrcDC == null)
            sourceHdc = null;
        else
            sourceHdc = (HDC__*)*(int*)((nint)pSrcDC + 4);

        return BitBlt(*(int*)((nint)dc + 4), x, y, nWidth, nHeight, sourceHdc, xSrc, ySrc, dwRop);
    }

    internal static unsafe CBitmap* DcSelectBitmap(CDC* dc, CBitmap* pBitmap)
    {
        void* bitmapHandle;

        if (pBitmap == null)
            bitmapHandle = null;
        else
            bitmapHandle = (void*)*(int*)((nint)pBitmap + 4);

        return (CBitmap*)dzy(*(int*)((nint)dc + 4), bitmapHandle);
    }

    internal static unsafe int DcCreateCompatible(CDC* dc, CDC* pDC)
    {
        HDC__* sourceHdc;

        if (pDC == null)
            sourceHdc = null;
        else
            sourceHdc = (HDC__*)*(int*)((nint)pDC + 4);

        return eaa(dc, CreateCompatibleDC(sourceHdc));
    }

    internal static unsafe void CopyRectFrom(CRect* rect, tagRECT* lpSrcRect)
    {
        CopyRect((tagRECT*)rect, lpSrcRect);
    }

    internal static unsafe AFX_MSGMAP* GetButtonMessageMap(CButtonST* button)
    {
        return cma();
    }

    internal static unsafe void ButtonPreSubclassWindow(CButtonST* button)
    {
        uint buttonType;
        // Only the low 16 bits of the window style are kept, and the low 5 bits of those become
        // the button type stored at offset 408.
        uint style = (uint)(GetWindowLongA(*(int*)((nint)button + 32), -16) & 65535);

        buttonType = style & 31u;
        *(int*)((nint)button + 408) = (int)buttonType;

        // The style bit with value 2 sets offset 116, which ButtonOnSetCheck tests; a style low
        // word of 3 gives type 3 and sets it.
        if ((style & 2u) != 0u)
            *(int*)((nint)button + 116) = 1;

        // Type 1 is recorded at offset 112 and the stored type is reset to 0; ButtonOnGetDlgCode
        // reads offset 112.
        if (buttonType == 1u)
        {
            *(int*)((nint)button + 112) = 1;
            *(int*)((nint)button + 408) = 0;
        }

        // eal receives 31, 11 and 32, and eap runs after it; ControlButtonPreSubclassWindow calls
        // the same two in the reverse order.
        eal((CWnd*)button, 31u, 11u, 32u);
        eap((CWnd*)button);
    }

    internal static unsafe uint ButtonOnGetDlgCode(CButtonST* button)
    {
        uint code = (uint)WndDefault((CWnd*)button);
        int extra;

        // The default code is OR-ed with 16 when offset 112 is set and with 32 otherwise, so a
        // button recorded as type 1 reports 16.
        if (*(int*)((nint)button + 112) == 0)
            extra = 32;
        else
            extra = 16;

        return (uint)extra | code;
    }

    internal static unsafe int ButtonDefWindowProc(CButtonST* button, uint message, uint wParam, int lParam)
    {
        // Message 515 is forwarded to ear as 513; every other message passes through unchanged.
        if (message == 515u)
            message = 513u;

        return ear((CWnd*)button, message, wParam, lParam);
    }

    internal static unsafe HBRUSH__* ButtonCtlColor(CButtonST* button, CDC* pDC, uint nCtlColor)
    {
        // Returns stock object 5 whatever the DC or control kind; neither argument is used.
        return (HBRUSH__*)GetStockObject(5);
    }

    internal static unsafe void ButtonOnSysColorChange(CButtonST* button)
    {
        eak((CWnd*)button);
        // After eak, the CDC member at offset 372 goes to dwr and the GDI object at offset 388
        // goes to dye.
        dwr((CDC*)((nint)button + 372));
        dye((CGdiObject*)((nint)button + 388));
    }

    internal static unsafe int ButtonOnSetCheck(CButtonST* button, uint wParam, int lParam)
    {
        // wParam 1 or 2 sets the state at offset 404 to 1, and any other value, including 0, sets
        // it to 0. Nothing changes unless ButtonPreSubclassWindow set offset 116. The result is 0
        // either way, and ButtonOnGetCheck returns the stored state.
        if (wParam > 0u && wParam <= 2u)
        {
            if (*(int*)((nint)button + 116) != 0)
            {
                *(int*)((nint)button + 404) = 1;
                InvalidateRect(*(int*)((nint)button + 32), 0, 1);
            }
        }
        else if (*(int*)((nint)button + 116) != 0)
        {
            *(int*)((nint)button + 404) = 0;
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);
        }

        return 0;
    }

    internal static unsafe int ButtonOnGetCheck(CButtonST* button, uint wParam, int lParam)
    {
        return *(int*)((nint)button + 404);
    }

    internal static unsafe int ButtonOnMenuChar(CButtonST* button, uint nChar, uint nFlags, CMenu* pMenu)
    {
        int result;

        // When cif(pMenu) is nonzero, cjc's result is returned; otherwise the default processing
        // result is returned.
        if (cif(pMenu) != 0)
            result = cjc(nChar, nFlags, pMenu);
        else
            result = WndDefault((CWnd*)button);

        return result;
    }

    internal static unsafe void ButtonOnEnable(CButtonST* button, int bEnable)
    {
        WndDefault((CWnd*)button);

        // On disable, the next tab item after this button in its parent goes to dxf; when there is
        // none, the parent itself does.
        if (bEnable == 0)
        {
            CWnd* parent = dxc(GetParent(*(int*)((nint)button + 32)));
            CWnd* next;
            HWND__* self = (HWND__*)*(int*)((nint)button + 32);
            next = dxc(GetNextDlgTabItem(*(int*)((nint)parent + 32), self, 0));

            if (next != null)
                dxf(next);
            else
                dxf(dxc(GetParent(*(int*)((nint)button + 32))));

            // Offset 92 is cleared and the button repainted only when offsets 88 and 92 are both
            // nonzero. ButtonOnKillFocus, ButtonOnActivate, ButtonOnCancelMode and
            // ButtonOnMouseLeave apply the same test.
            if (*(int*)((nint)button + 88) != 0 && *(int*)((nint)button + 92) != 0)
            {
                *(int*)((nint)button + 92) = 0;
                InvalidateRect(*(int*)((nint)button + 32), 0, 1);
            }
        }
    }

    internal static unsafe void ButtonOnKillFocus(CButtonST* button, CWnd* pNewWnd)
    {
        WndDefault((CWnd*)button);

        if (*(int*)((nint)button + 88) != 0 && *(int*)((nint)button + 92) != 0)
        {
            *(int*)((nint)button + 92) = 0;
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);
        }
    }

    internal static unsafe void ButtonOnActivate(CButtonST* button, uint nState, CWnd* pWndOther, int bMinimized)
    {
        WndDefault((CWnd*)button);

        // Only nState 0 takes this path; other activation states leave offset 92 as it was.
        if (nState == 0u && *(int*)((nint)button + 88) != 0 && *(int*)((nint)button + 92) != 0)
        {
            *(int*)((nint)button + 92) = 0;
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);
        }
    }

    internal static unsafe void ButtonOnCancelMode(CButtonST* button)
    {
        WndDefault((CWnd*)button);

        if (*(int*)((nint)button + 88) != 0 && *(int*)((nint)button + 92) != 0)
        {
            *(int*)((nint)button + 92) = 0;
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);
        }
    }

    internal static unsafe int ButtonOnSetCursor(CButtonST* button, CWnd* pWnd, uint nHitTest, uint message)
    {
        // A nonzero value at offset 256 is passed to SetCursor and 1 is returned, so default
        // processing is skipped; 0 falls back to WndDefault.
        uint cursor = (uint)(*(int*)((nint)button + 256));

        if (cursor != 0u)
        {
            SetCursor(cursor);
            return 1;
        }

        return WndDefault((CWnd*)button);
    }

    internal static unsafe int ButtonOnMouseLeave(CButtonST* button, uint wParam, int lParam)
    {
        if (*(int*)((nint)button + 88) != 0 && *(int*)((nint)button + 92) != 0)
        {
            *(int*)((nint)button + 92) = 0;
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);
        }

        return 0;
    }

    internal static unsafe uint ButtonSetIcon(CButtonST* button, int nIconIn, int nIconOut)
    {
        HICON__* iconOut = null;
        HINSTANCE__* instance;
        ushort iconInId = (ushort)nIconIn;
        // The resource handle found for nIconIn, with resource type 14, is reused for nIconOut, so
        // both icons load from the same module.
        instance = AfxFindResourceHandle(iconInId, 14);
        HICON__* iconIn = (HICON__*)LoadImageA(instance, iconInId, 1u, 0, 0, 0u);

        if (nIconOut != 0)
        {
            // nIconOut 0 leaves iconOut null, and -2 is passed on as the raw value -2 without
            // loading; any other value is loaded as an icon id.
            if (nIconOut == -2)
                iconOut = (HICON__*)(nint)(-2);
            else
                iconOut = (HICON__*)LoadImageA(instance, (ushort)nIconOut, 1u, 0, 0, 0u);
        }

        return ButtonSetIcon(button, iconIn, iconOut);
    }

    internal static unsafe uint ButtonSetAlign(CButtonST* button, byte byAlign, int bRepaint)
    {
        // Values 0 to 2 are stored at offset 120 and return 0; anything higher returns 4 and
        // leaves both the alignment and the window untouched.
        if (byAlign <= 2u)
        {
            *(byte*)((nint)button + 120) = byAlign;

            if (bRepaint != 0)
                InvalidateRect(*(int*)((nint)button + 32), 0, 1);

            return 0u;
        }

        return 4u;
    }

    internal static unsafe uint ButtonSetColor(CButtonST* button, byte byColorIndex, uint crColor, int bRepaint)
    {
        // Indexes 0 to 5 select one of six ints starting at offset 132; for example, index 2
        // writes offset 140. Index 6 or above returns 3 and changes nothing.
        if (byColorIndex >= 6u)
            return 3u;

        *(int*)(byColorIndex * 4 + (nint)button + 132) = (int)crColor;

        if (bRepaint != 0)
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);

        return 0u;
    }

    /// <summary>
    /// Stores any int at offset 124 without validation and returns 0.
    /// </summary>
    internal static unsafe uint ButtonSetDrawBorder(CButtonST* button, int bDrawBorder, int bRepaint)
    {
        *(int*)((nint)button + 124) = bDrawBorder;

        if (bRepaint != 0)
            InvalidateRect(*(int*)((nint)button + 32), 0, 1);

        return 0u;
    }

    internal static unsafe uint ButtonOnDrawBorder(CButtonST* button, CDC* pDC, tagRECT* pRect)
    {
        // Offset 100 decides the order in which system colors 16 and 20 are passed to dzj.
        if (*(int*)((nint)button + 100) != 0)
            dzj(pDC, pRect, GetSysColor(16), GetSysColor(20));
        else
            dzj(pDC, pRect, GetSysColor(20), GetSysColor(16));

        return 0u;
    }

    internal static unsafe void ButtonOnMouseEvent(CButtonST* button, uint nFlags, CPoint point)
    {
        // Only default processing runs; nFlags and point are unused.
        WndDefault((CWnd*)button);
    }

    internal static unsafe void DestroyClientAnswerControl(CClientanswerctrl1* control)
    {
        DestroyWnd((CWnd*)control);
    }

    internal static unsafe CRuntimeClass* GetClientAnswerControlClass()
    {
        return GetWndClass();
    }

    internal static unsafe void DestroyApp(CClientDllApp* app)
    {
        eaw((CWinApp*)app);
    }

    internal static unsafe int AppInitInstance(CClientDllApp* app)
    {
        // eav runs first, then control containment is enabled; 1 is returned whatever eav did.
        eav((CWinApp*)app);
        AfxEnableControlContainer(0);
        return 1;
    }

    internal static unsafe int GetLoginStatus()
    {
        // -1 means there is no main dialog; otherwise g_login is returned as-is. GetPenStatus
        // returns 0 in the same case, so its 0 cannot tell a missing dialog from g_bshowPen being
        // 0.
        if (p_MainDlg != null)
            return g_login;

        return -1;
    }

    internal static unsafe int GetPenStatus()
    {
        int status;

        if (p_MainDlg == null)
            status = 0;
        else
            status = g_bshowPen;

        return status;
    }

    internal static unsafe int OpenMainShiftWindows()
    {
        dmh(p_MainDlg);
        return 0;
    }

    internal static unsafe int AppPreTranslateMessage(CClientDllApp* app, tagMSG* pMsg)
    {
        return eau((CWinThread*)app, pMsg);
    }

    internal static int _AfxInitManaged()
    {
        // Returns 0 and does nothing else.
        return 0;
    }

    internal static unsafe AFX_MSGMAP* GetControlButtonMessageMap(CControlButton* button)
    {
        return coc();
    }

    /// <summary>
    /// Leaving clears offsets 176 and 180 and repaints without erasing. Hover sets only offset 176
    /// and repaints with erasing, so offset 180 keeps its value.
    /// </summary>
    internal static unsafe int ControlButtonOnMouseLeave(CControlButton* button, uint wParam, int lParam)
    {
        *(int*)((nint)button + 176) = 0;
        *(int*)((nint)button + 180) = 0;
        InvalidateRect(*(int*)((nint)button + 32), 0, 0);
        return 0;
    }

    internal static unsafe int ControlButtonOnMouseHover(CControlButton* button, uint wParam, int lParam)
    {
        *(int*)((nint)button + 176) = 1;
        InvalidateRect(*(int*)((nint)button + 32), 0, 1);
        return 0;
    }

    internal static unsafe void ControlButtonPreSubclassWindow(CControlButton* button)
    {
        eap((CWnd*)button);
        eal((CWnd*)button, 0u, 11u, 0u);
    }

    internal static unsafe int ControlButtonOnEraseBkgnd(CControlButton* button, CDC* pDC)
    {
        return WndDefault((CWnd*)button);
    }

    internal static unsafe void ControlButtonLoadBitmaps(CControlButton* button, int nOver, int nNormal, int nPressed, int nFocus)
    {
        // Each bitmap member whose int at its offset plus 4 (196 for the one at 192) is nonzero is
        // passed to dye before dzz receives a new handle for it.
        if (*(int*)((nint)button + 196) != 0)
            dye((CGdiObject*)((nint)button + 192));
        if (*(int*)((nint)button + 204) != 0)
            dye((CGdiObject*)((nint)button + 200));
        if (*(int*)((nint)button + 212) != 0)
            dye((CGdiObject*)((nint)button + 208));
        if (*(int*)((nint)button + 220) != 0)
            dye((CGdiObject*)((nint)button + 216));

        ushort normalId = (ushort)nNormal;
        dzz((CGdiObject*)((nint)button + 192), (void*)LoadBitmapA(AfxFindResourceHandle(normalId, 2), normalId));
        ushort pressedId = (ushort)nPressed;
        dzz((CGdiObject*)((nint)button + 200), (void*)LoadBitmapA(AfxFindResourceHandle(pressedId, 2), pressedId));
        ushort focusId = (ushort)nFocus;
        dzz((CGdiObject*)((nint)button + 208), (void*)LoadBitmapA(AfxFindResourceHandle(focusId, 2), focusId));
        // nOver is the first parameter but is stored last, at offset 216; normal, pressed and
        // focus go to offsets 192, 200 and 208. Each id is narrowed to 16 bits and resolved
        // through AfxFindResourceHandle with resource type 2.
        ushort overId = (ushort)nOver;
        dzz((CGdiObject*)((nint)button + 216), (void*)LoadBitmapA(AfxFindResourceHandle(overId, 2), overId));
    }
}
