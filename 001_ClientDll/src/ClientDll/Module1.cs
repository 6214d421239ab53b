/*
 * Implements handlers for several dialog classes and a few helpers, all working through native
 * objects at fixed byte offsets. The dialog handlers bind control IDs to member controls, turn
 * client-area hit tests into caption hits, and filter keystrokes in PreTranslateMessage before
 * passing the rest to dwo. Command handlers forward tool choices to managed DrawtoolInterface
 * objects. They reach those objects through 4-byte native holders, each storing a GCHandle value,
 * which the Create*Holder functions place in globals such as g_pMyWriting and g_pMymainpen, so a
 * holder must exist before its handler runs. The remaining code serializes CLASSINFO arrays in
 * 20-byte records, builds and releases reference-counted _bstr_t data, and wraps a few Win32 and
 * CRT calls.
 */
using System;

using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Timers;
using System.IO.MemoryMappedFiles;

namespace ClientDll
{
    internal partial class Module1
    {
        /// <summary>
        /// Sets up ten button members stored back to back, 0x2e0 bytes apart, from offset 0xc24.
        /// Button i is bound to control ID 0x7d0 + i and gets the same icon, style calls, font and
        /// colors. For example, index 3 is at 0xc24 + 3 * 0x2e0 = 0x14c4 and takes ID 0x7d3.
        /// </summary>
        internal unsafe static void DialogToolSubjectInitButtons(CDialogToolSubject* self)
        {
            CFont* font;
            CDialogToolSubject* button;
            void* fontHandle;

            // The font is a member embedded at offset 0x63c, so every button shares the one font
            // object.
            font = (CFont*)((nint)self + 0x63c);
            for (int index = 0; index < 10; index++)
            {
                button = (CDialogToolSubject*)((nint)self + 0xc24 + index * 0x2e0);
                // dxp runs before any styling call, so each button is tied to its dialog control
                // before it is configured.
                dxp((CWnd*)button, (uint)(0x7d0 + index), (CWnd*)self);
                ButtonSetIcon((CButtonST*)button, 0xfea, 0);
                cnc((CButtonST*)button, 1, 1);
                cne((CButtonST*)button, 0, 1);
                cnf((CButtonST*)button, 1);
                if (font == null)
                {
                    fontHandle = null;
                }
                else
                {
                    // The font handle is read from offset 4 of the CFont, and a null font pointer
                    // sends a null handle instead.
                    fontHandle = *(void**)((nint)font + 4);
                }
                // 0x30 is WM_SETFONT, sent to the button's own window handle at offset 0x20. The
                // final 1 asks the control to redraw with the new font.
                SendMessageA(*(int*)((nint)button + 0x20), 0x30, fontHandle, 1);
                // Color slots 3 and 1 get the same value, so those two button states look alike.
                ButtonSetColor((CButtonST*)button, 3, 0x666464, 1);
                ButtonSetColor((CButtonST*)button, 1, 0x666464, 1);
            }
        }

        internal unsafe static void dee(CDialogToolSubject* self)
        {
        }

        internal unsafe static void def(CDialogToolSubject* self)
        {
        }

        /// <summary>
        /// The default hit-test result is kept unless it is 1 (HTCLIENT), which becomes 2
        /// (HTCAPTION). A press anywhere in the client area then drags the dialog like its title
        /// bar, while borders and other areas keep their normal result.
        /// </summary>
        internal unsafe static int DialogToolSubjectOnNcHitTest(CDialogToolSubject* self, CPoint point)
        {
            uint hitTest;
            int result;

            hitTest = (uint)WndDefault((CWnd*)self);
            result = 2;
            if (1 != hitTest)
            {
                result = (int)hitTest;
            }
            return result;
        }

        /// <summary>
        /// Writes or reads the element count first, then the element block. On load, deq is called
        /// with the count read from the archive, before SerializeClassInfoElements fills the block.
        /// That ordering is what gives SerializeClassInfoElements a valid pointer and count.
        /// </summary>
        internal unsafe static void SerializeClassInfoArray(dh* self, CArchive* archive)
        {
            bool storing;
            uint count;

            storing = (*(int*)((nint)archive + 0x18) & 1) == 0;
            if (storing)
            {
                // The count stored at offset 8 is written before any element, so a later load can
                // size the array before reading the records.
                dyu(archive, (uint)*(int*)((nint)self + 8));
            }
            else
            {
                count = dyt(archive);
                deq(self, (int)count, -1);
            }
            // Pointer and count are read here, after deq on the load path, so on load they
            // describe the resized array rather than the old one.
            SerializeClassInfoElements(archive, *(CLASSINFO**)((nint)self + 4), *(int*)((nint)self + 8));
        }

        /// <summary>
        /// Moves nCount fixed 20-byte CLASSINFO records between the archive and memory as raw
        /// bytes, copying in chunks. A zero count skips both loops, so a null pointer is accepted
        /// only when nCount is 0.
        /// </summary>
        internal unsafe static void SerializeClassInfoElements(CArchive* ar, CLASSINFO* pElements, int nCount)
        {
            bool storing;
            uint remaining;
            uint chunk;
            uint size;
            byte* current;

            if (nCount != 0 && pElements == null)
            {
                AfxThrowInvalidArgException();
            }
            // Bit 0 of the archive mode word is the load flag. Storing is when that bit is clear.
            // This must match the test in SerializeClassInfoArray so both sides agree on the
            // direction.
            storing = (*(int*)((nint)ar + 0x18) & 1) == 0;
            remaining = (uint)nCount;
            current = (byte*)pElements;
            if (storing)
            {
                while (remaining > 0)
                {
                    // Each chunk is capped at 0x6666666 records, so its byte size is at most
                    // 0x6666666 * 20 = 0x7FFFFFF8, which stays below 2^31. With nCount = 3 there
                    // is a single chunk of 60 bytes.
                    chunk = remaining < 0x6666666 ? remaining : 0x6666666;
                    size = chunk * 0x14;
                    dys(ar, (void*)current, size);
                    remaining = remaining - chunk;
                    // The byte pointer moves by exactly the bytes just written, so the next chunk
                    // starts where the previous one ended.
                    current = current + size;
                }
            }
            else
            {
                while (remaining > 0)
                {
                    chunk = remaining < 0x6666666 ? remaining : 0x6666666;
                    size = chunk * 0x14;
                    // A short read stops at once with an archive exception. Any records already
                    // copied in earlier chunks stay in the buffer.
                    if (dyr(ar, (void*)current, size) != size)
                    {
                        AfxThrowArchiveException(3, 0);
                        return;
                    }
                    remaining = remaining - chunk;
                    current = current + size;
                }
            }
        }

        /// <summary>
        /// Allocates a 4-byte native holder, puts a new GCHandle value in it and publishes it in
        /// g_pMyTwoSys. If the allocation returns null, the global is set to null instead.
        /// </summary>
        internal unsafe static void CreateTwoSysHolder()
        {
            ee* instance;
            bool constructed;
            ee* result;

            instance = (ee*)@new(4);
            constructed = false;
            try
            {
                if (instance != null)
                {
                    // GCHandle.Alloc(null) makes a normal handle whose Target is null. Its IntPtr
                    // value is what readers later turn back into a GCHandle.
                    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
                    *(IntPtr*)instance = handle;
                    result = instance;
                }
                else
                {
                    result = null;
                }
                constructed = true;
            }
            finally
            {
                // constructed becomes true only after the try body finishes. The block is deleted
                // here only when an exception, such as one from GCHandle.Alloc, leaves that body
                // early.
                if (!constructed)
                {
                    delete((void*)instance);
                }
            }
            // The global is assigned only after the try/finally completes, so it is never left
            // pointing at a block that was deleted.
            g_pMyTwoSys = result;
        }

        /// <summary>
        /// Same holder pattern as CreateTwoSysHolder, here for g_pMyWriting. DialogWritingOnCommand
        /// dereferences this global, so it must run first.
        /// </summary>
        internal unsafe static void CreateWritingHolder()
        {
            ee* instance;
            bool constructed;
            ee* result;

            instance = (ee*)@new(4);
            constructed = false;
            try
            {
                if (instance != null)
                {
                    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
                    *(IntPtr*)instance = handle;
                    result = instance;
                }
                else
                {
                    result = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)instance);
                }
            }
            // Same publish step as in CreateTwoSysHolder. Running this a second time replaces the
            // global without freeing the earlier holder.
            g_pMyWriting = result;
        }

        /// <summary>
        /// Returns the base dialog runtime class, not a class record of its own.
        /// </summary>
        internal unsafe static CRuntimeClass* GetDialogWritingClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CDialogWriting::DoDataExchange(class CDataExchange *)

        internal unsafe static void DialogWritingDoDataExchange(CDialogWriting* self, CDataExchange* pDX)
        {
            // The writing dialog's member controls are fixed offsets into the object. IDs 0xfb6 to
            // 0xfb9 map to four members 0x2e0 bytes apart, starting at 0x63c.
            DDX_Control(pDX, 0xfba, (CWnd*)((nint)self + 0x35c));
            DDX_Control(pDX, 0xfb6, (CWnd*)((nint)self + 0x63c));
            DDX_Control(pDX, 0xfb7, (CWnd*)((nint)self + 0x91c));
            DDX_Control(pDX, 0xfb8, (CWnd*)((nint)self + 0xbfc));
            DDX_Control(pDX, 0xfb9, (CWnd*)((nint)self + 0xedc));
            DDX_Control(pDX, 0xfdf, (CWnd*)((nint)self + 0x7c));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CDialogWriting::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetDialogWritingMessageMap(CDialogWriting* self)
        {
            return dfc();
        }

        // public: virtual struct HBRUSH__ * __thiscall CDialogWriting::OnCtlColor(class CDC *,class CWnd *,unsigned int)

        internal unsafe static HBRUSH__* DialogWritingOnCtlColor(CDialogWriting* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
        {
            // Passes the default control-color brush straight through, with no custom color.
            return dxu((CWnd*)self, pDC, pWnd, nCtlColor);
        }

        internal unsafe static void dfm(CDialogWriting* self)
        {
        }

        /// <summary>
        /// Handles four command IDs and always returns 1. 0x29 and 0x2a store 1 or 2 at offset
        /// 0x11c8 and call CreateSpotLight with 0 or 1. 0x33 and 0x34 do the same at offset 0x11c4
        /// with CreateMagnifier. Every other ID changes nothing.
        /// </summary>
        internal unsafe static int DialogWritingOnCommand(CDialogWriting* self, uint wParam, int lParam)
        {
            GCHandle writingHandle;

            switch (wParam)
            {
                case 0x29:
                    *(int*)((nint)self + 0x11c8) = 1;
                    // The state flag is written before the 50 ms pause and the managed call. It is
                    // already set even if the call that follows throws.
                    Sleep(0x32);
                    // The first 32-bit word of the g_pMyWriting holder is turned back into a
                    // GCHandle. Its Target is cast to DrawtoolInterface, so a null holder or a
                    // Target of another type fails here.
                    writingHandle = (GCHandle)new IntPtr(*(int*)g_pMyWriting);
                    ((DrawtoolInterfacelib.DrawtoolInterface)writingHandle.Target).CreateSpotLight(0);
                    break;
                case 0x2a:
                    *(int*)((nint)self + 0x11c8) = 2;
                    Sleep(0x32);
                    writingHandle = (GCHandle)new IntPtr(*(int*)g_pMyWriting);
                    ((DrawtoolInterfacelib.DrawtoolInterface)writingHandle.Target).CreateSpotLight(1);
                    break;
                // IDs 0x2b to 0x32 are listed only to fall through to the same empty result as
                // unlisted IDs.
                case 0x2b:
                case 0x2c:
                case 0x2d:
                case 0x2e:
                case 0x2f:
                case 0x30:
                case 0x31:
                case 0x32:
                    break;
                case 0x33:
                    *(int*)((nint)self + 0x11c4) = 1;
                    Sleep(0x32);
                    writingHandle = (GCHandle)new IntPtr(*(int*)g_pMyWriting);
                    ((DrawtoolInterfacelib.DrawtoolInterface)writingHandle.Target).CreateMagnifier(0);
                    break;
                case 0x34:
                    *(int*)((nint)self + 0x11c4) = 2;
                    Sleep(0x32);
                    writingHandle = (GCHandle)new IntPtr(*(int*)g_pMyWriting);
                    ((DrawtoolInterfacelib.DrawtoolInterface)writingHandle.Target).CreateMagnifier(1);
                    break;
            }
            return 1;
        }

        // protected: virtual void __thiscall CDialogWriting::OnClose(void)

        internal unsafe static void DialogWritingOnClose(CDialogWriting* self)
        {
            // Order on close: message 0xcce goes to the window handle kept at offset 0x11bc,
            // carrying the value at 0x11dc. ebt runs next, then a 200 ms pause, then 0xcfd is
            // posted to this dialog's own handle at offset 0x20.
            PostMessageA(*(int*)((nint)self + 0x11bc), 0xcce, (uint)(*(int*)((nint)self + 0x11dc)), 0);
            ebt((CDialog*)self);
            Sleep(200);
            PostMessageA(*(int*)((nint)self + 0x20), 0xcfd, 0, 0);
        }

        internal unsafe static CRuntimeClass* GetDialogWritingBkClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CDialogWritingBk::DoDataExchange(class CDataExchange *)

        internal unsafe static void DialogWritingBkDoDataExchange(CDialogWritingBk* self, CDataExchange* pDX)
        {
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CDialogWritingBk::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetDialogWritingBkMessageMap(CDialogWritingBk* self)
        {
            return dfy();
        }

        // public: virtual int __thiscall CDialogWritingBk::OnNcHitTest(class CPoint)

        internal unsafe static int DialogWritingBkOnNcHitTest(CDialogWritingBk* self, CPoint point)
        {
            uint hitTest;
            int result;

            hitTest = (uint)WndDefault((CWnd*)self);
            result = 2;
            if (1 != hitTest)
            {
                result = (int)hitTest;
            }
            return result;
        }

        // protected: void __thiscall CDialogWritingBk::OnSize(unsigned int,int,int)

        internal unsafe static void DialogWritingBkOnSize(CDialogWritingBk* self, uint nType, int cx, int cy)
        {
            WndDefault((CWnd*)self);
        }

        /// <summary>
        /// eaz runs the base focus handling first. Then dxf is called with the value stored at
        /// offset 0x74.
        /// </summary>
        internal unsafe static void DialogWritingBkOnSetFocus(CDialogWritingBk* self, CWnd* pOldWnd)
        {
            eaz((CWnd*)self, pOldWnd);
            dxf(*(int*)((nint)self + 0x74));
        }

        /// <summary>
        /// wParam 1 and 0 both call dwx with that value and then redraw. Any other wParam does
        /// nothing, and the result is 1 in every case.
        /// </summary>
        internal unsafe static int dgh(CDialogWritingBk* self, uint wParam, int lParam)
        {
            if (wParam == 1)
            {
                dwx((CWnd*)self, 1);
                // Flags 0x105 are RDW_INVALIDATE | RDW_ERASE | RDW_UPDATENOW, so the repaint
                // happens at once, before this handler returns.
                RedrawWindow(*(int*)((nint)self + 0x20), 0, 0, 0x105);
            }
            else
            {
                if (wParam == 0)
                {
                    dwx((CWnd*)self, 0);
                    RedrawWindow(*(int*)((nint)self + 0x20), 0, 0, 0x105);
                }
            }
            return 1;
        }

        internal unsafe static CRuntimeClass* GetDialogXuekeDlgClass()
        {
            return GetDialogClass();
        }

        /// <summary>
        /// Window teardown for the control is left entirely to DestroyWnd.
        /// </summary>
        internal unsafe static void DestroyExplorerPenControl(CExplorer1_pen* self)
        {
            DestroyWnd((CWnd*)self);
        }

        // public: void __thiscall CDialogXuekeDlg::DoDataExchange(class CDataExchange *)

        internal unsafe static void DialogXuekeDlgDoDataExchange(CDialogXuekeDlg* self, CDataExchange* pDX)
        {
            // Binds three child controls, including ID 1, to members at offsets 0x74, 0x3d4 and
            // 0xec.
            DDX_Control(pDX, 0xd3, (CWnd*)((nint)self + 0x74));
            DDX_Control(pDX, 0xfe0, (CWnd*)((nint)self + 0x3d4));
            DDX_Control(pDX, 1, (CWnd*)((nint)self + 0xec));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CDialogXuekeDlg::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetDialogXuekeDlgMessageMap(CDialogXuekeDlg* self)
        {
            return dgu();
        }

        // public: virtual int __thiscall CDialogXuekeDlg::OnNcHitTest(class CPoint)

        internal unsafe static int DialogXuekeDlgOnNcHitTest(CDialogXuekeDlg* self, CPoint point)
        {
            uint hitTest;
            int result;

            hitTest = (uint)WndDefault((CWnd*)self);
            result = 2;
            if (1 != hitTest)
            {
                result = (int)hitTest;
            }
            return result;
        }

        // public: virtual int __thiscall CDialogXuekeDlg::PreTranslateMessage(struct tagMSG *)

        internal unsafe static int DialogXuekeDlgPreTranslateMessage(CDialogXuekeDlg* self, tagMSG* pMsg)
        {
            uint message;
            int result;

            // In the 32-bit MSG layout, the message ID is at offset 4 and wParam, here the
            // virtual-key code, is at offset 8.
            message = *(uint*)((nint)pMsg + 4);
            if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0x1b))
            {
                result = 1;
            }
            else
            {
                if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0x20))
                {
                    result = 1;
                }
                else
                {
                    if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0xd))
                    {
                        result = 1;
                    }
                    else
                    {
                        result = dwo((CDialog*)self, pMsg);
                    }
                }
            }
            return result;
        }

        internal unsafe static CRuntimeClass* GetDisplayWndClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CDisplayWnd::DoDataExchange(class CDataExchange *)

        internal unsafe static void DisplayWndDoDataExchange(CDisplayWnd* self, CDataExchange* pDX)
        {
            // Binds three controls, including ID 0x274e, to members at 0x8c, 0x100 and 0x214.
            DDX_Control(pDX, 0x274e, (CWnd*)((nint)self + 0x8c));
            DDX_Control(pDX, 0x1004, (CWnd*)((nint)self + 0x100));
            DDX_Control(pDX, 0x1005, (CWnd*)((nint)self + 0x214));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CDisplayWnd::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetDisplayWndMessageMap(CDisplayWnd* self)
        {
            return dhl();
        }

        /// <summary>
        /// Once base focus handling is done, records this window in the global g_hDisplayWnd, sets
        /// the focus flag at offset 0x74 and repaints with erase. It then posts 0x7e8 to the
        /// parent, whose CWnd is found through dxc on the parent handle.
        /// </summary>
        internal unsafe static void DisplayWndOnSetFocus(CDisplayWnd* self, CWnd* pOldWnd)
        {
            eaz((CWnd*)self, pOldWnd);
            g_hDisplayWnd = self;
            *(int*)((nint)self + 0x74) = 1;
            InvalidateRect(*(int*)((nint)self + 0x20), 0, 1);
            // The post is asynchronous, so the parent handles 0x7e8 after this handler returns. By
            // then the flag and the global are already updated.
            PostMessageA(*(int*)((nint)dxc(GetParent(*(int*)((nint)self + 0x20))) + 0x20), 0x7e8, 0, 0);
        }

        // protected: void __thiscall CDisplayWnd::OnKillFocus(class CWnd *)

        internal unsafe static void DisplayWndOnKillFocus(CDisplayWnd* self, CWnd* pNewWnd)
        {
            WndDefault((CWnd*)self);
            *(int*)((nint)self + 0x74) = 0;
            InvalidateRect(*(int*)((nint)self + 0x20), 0, 1);
        }

        // protected: void __thiscall CDisplayWnd::OnLButtonDown(unsigned int,class CPoint)

        internal unsafe static void DisplayWndOnLButtonDown(CDisplayWnd* self, uint nFlags, CPoint point)
        {
            WndDefault((CWnd*)self);
        }

        // public: virtual int __thiscall CDisplayWnd::PreTranslateMessage(struct tagMSG *)

        internal unsafe static int DisplayWndPreTranslateMessage(CDisplayWnd* self, tagMSG* pMsg)
        {
            uint message;
            uint key;
            int result;

            message = *(uint*)((nint)pMsg + 4);
            key = *(uint*)((nint)pMsg + 8);
            if ((message == 0x100) && (key == 0x1b))
            {
                result = 1;
            }
            else
            {
                if ((message == 0x100) && (key == 0xd))
                {
                    result = 1;
                }
                else
                {
                    result = dwo((CDialog*)self, pMsg);
                }
            }
            return result;
        }

        // protected: void __thiscall CDisplayWnd::OnMouseMove(unsigned int,class CPoint)

        internal unsafe static void DisplayWndOnMouseMove(CDisplayWnd* self, uint nFlags, CPoint point)
        {
            WndDefault((CWnd*)self);
        }

        /// <summary>
        /// Hands all of the work to ebw for this window.
        /// </summary>
        internal unsafe static void dhw(CDisplayWnd* self)
        {
            ebw((CWnd*)self);
        }

        // public: __thiscall _bstr_t::_bstr_t(char *)

        internal unsafe static _bstr_t* InitBstr(_bstr_t* self, char* text)
        {
            const int E_OUTOFMEMORY = unchecked((int)0x8007000E);
            _bstr_t.Data_t* data;
            bool constructed;
            _bstr_t.Data_t* result;
            char* copy;

            data = (_bstr_t.Data_t*)@new(0xc);
            constructed = false;
            try
            {
                if (data != null)
                {
                    *(int*)((nint)data + 4) = 0;
                    *(int*)((nint)data + 8) = 1;
                    // A null text gives a null copy with no error. A null copy from non-null text
                    // is treated as out of memory.
                    copy = SysAllocString(text);
                    *(char**)data = copy;
                    if ((copy == null) && (text != null))
                    {
                        _com_issue_error(E_OUTOFMEMORY);
                    }
                    result = data;
                }
                else
                {
                    result = null;
                }
                constructed = true;
            }
            finally
            {
                // If _com_issue_error throws inside the try, constructed is still false, so the
                // 12-byte block is deleted before the exception leaves.
                if (!constructed)
                {
                    delete((void*)data);
                }
            }
            *(_bstr_t.Data_t**)self = result;
            // This check covers a null result from new, after self has already been set to null.
            if (result == null)
            {
                _com_issue_error(E_OUTOFMEMORY);
            }
            return self;
        }

        // public: __thiscall _bstr_t::~_bstr_t(void)

        internal unsafe static void DestroyBstr(_bstr_t* self)
        {
            _bstr_t.Data_t* data;

            data = *(_bstr_t.Data_t**)self;
            if (data != null)
            {
                ReleaseBstrData(data);
                *(int*)self = 0;
            }
        }

        // protected: long __thiscall _bstr_t::Data_t::Release(void)

        internal unsafe static uint ReleaseBstrData(_bstr_t.Data_t* self)
        {
            uint references;
            uint wideString;
            uint narrowString;

            // The decrement is atomic, so copies on different threads cannot both see the count
            // reach zero. From 2 it goes to 1 and nothing is freed. From 1 it goes to 0 and the
            // strings and block are freed.
            references = (uint)InterlockedDecrement((int*)((nint)self + 8));
            if ((references == 0) && (self != null))
            {
                wideString = (uint)(*(int*)self);
                if (wideString != 0)
                {
                    SysFreeString(wideString);
                }
                // Each string is freed only if present, and the narrow copy at offset 4 is
                // released through dyg. The block itself is deleted last, after both strings.
                narrowString = (uint)(*(int*)((nint)self + 4));
                if (narrowString != 0)
                {
                    dyg(narrowString);
                }
                delete((void*)self);
            }
            return references;
        }

        internal unsafe static CRuntimeClass* GetDlgPlaybackClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CDlgPlayback::DoDataExchange(class CDataExchange *)

        internal unsafe static void DlgPlaybackDoDataExchange(CDlgPlayback* self, CDataExchange* pDX)
        {
            // Binds a single control, ID 0x1000, to the member at 0xab8.
            DDX_Control(pDX, 0x1000, (CWnd*)((nint)self + 0xab8));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CDlgPlayback::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetDlgPlaybackMessageMap(CDlgPlayback* self)
        {
            return dik();
        }

        // public: void __thiscall CDlgPlayback::OnSize(unsigned int,int,int)

        internal unsafe static void DlgPlaybackOnSize(CDlgPlayback* self, uint nType, int cx, int cy)
        {
            // Size changes get only the default window processing.
            WndDefault((CWnd*)self);
        }

        // public: virtual struct HBRUSH__ * __thiscall CDlgPlayback::OnCtlColor(class CDC *,class CWnd *,unsigned int)

        internal unsafe static HBRUSH__* DlgPlaybackOnCtlColor(CDlgPlayback* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
        {
            HBRUSH__* brushHandle;
            CBrush* brush;

            // The default brush from dxu is thrown away. Every control and the dialog are painted
            // with the embedded brush at 0xbc0, whose handle is read from offset 4 of the CBrush.
            dxu((CWnd*)self, pDC, pWnd, nCtlColor);
            brush = (CBrush*)((nint)self + 0xbc0);
            if (brush == null)
            {
                brushHandle = null;
            }
            else
            {
                brushHandle = *(HBRUSH__**)((nint)brush + 4);
            }
            return brushHandle;
        }

        /// <summary>
        /// Returns the plain window runtime class.
        /// </summary>
        internal unsafe static CRuntimeClass* GetExplorerControlClass()
        {
            return GetWndClass();
        }

        internal unsafe static void DestroyExplorerControl(CExplorer1* self)
        {
            DestroyWnd((CWnd*)self);
        }

        internal unsafe static CRuntimeClass* dje()
        {
            return GetWndClass();
        }

        internal unsafe static CRuntimeClass* djh()
        {
            return GetWndClass();
        }

        internal unsafe static CRuntimeClass* GetFrameDlgClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CFrameDlg::DoDataExchange(class CDataExchange *)

        internal unsafe static void FrameDlgDoDataExchange(CFrameDlg* self, CDataExchange* pDX)
        {
            DDX_Control(pDX, 0xd3, (CWnd*)((nint)self + 0x74));
            DDX_Control(pDX, 1, (CWnd*)((nint)self + 0x10c));
            // Binds the controls with IDs 0xd3, 1 and 0x3fd to members at 0x74, 0x10c and 0x3ec.
            DDX_Control(pDX, 0x3fd, (CWnd*)((nint)self + 0x3ec));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CFrameDlg::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetFrameDlgMessageMap(CFrameDlg* self)
        {
            return djq();
        }

        /// <summary>
        /// Whatever wParam and lParam hold, calls dwx with 1 and reports 1.
        /// </summary>
        internal unsafe static int djr(CFrameDlg* self, uint wparam, int lparam)
        {
            dwx((CWnd*)self, 1);
            return 1;
        }

        // public: virtual int __thiscall CFrameDlg::OnNcHitTest(class CPoint)

        internal unsafe static int FrameDlgOnNcHitTest(CFrameDlg* self, CPoint point)
        {
            uint hitTest;
            int result;

            hitTest = (uint)WndDefault((CWnd*)self);
            result = 2;
            if (1 != hitTest)
            {
                result = (int)hitTest;
            }
            return result;
        }

        // public: virtual int __thiscall CFrameDlg::PreTranslateMessage(struct tagMSG *)

        internal unsafe static int FrameDlgPreTranslateMessage(CFrameDlg* self, tagMSG* pMsg)
        {
            uint message;
            int result;

            message = *(uint*)((nint)pMsg + 4);
            if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0x1b))
            {
                result = 1;
            }
            else
            {
                if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0x20))
                {
                    result = 1;
                }
                else
                {
                    if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0xd))
                    {
                        result = 1;
                    }
                    else
                    {
                        result = dwo((CDialog*)self, pMsg);
                    }
                }
            }
            return result;
        }

        internal unsafe static void dki(CFrameDlg* self)
        {
            eck((CWnd*)self);
        }

        internal unsafe static int FrameDlgPreCreateWindow(CFrameDlg* self, tagCREATESTRUCTA* cs)
        {
            // Offset 0x20 of the 32-bit CREATESTRUCTA is the style. Clearing 0x300000 removes
            // WS_VSCROLL and WS_HSCROLL before ecj creates the window, so neither scroll bar is
            // created even if the template asks for it.
            int result;

            *(int*)((nint)cs + 0x20) = *(int*)((nint)cs + 0x20) & ~0x300000;
            result = ecj((CWnd*)self, cs);
            return result;
        }

        // long __cdecl time(long *)

        internal unsafe static long time(long* _Time)
        {
            // Maps the narrow time name onto _time64. The result is returned as a C# long, which
            // holds the full 64-bit value.
            return _time64(_Time);
        }

        // unsigned long __cdecl GetPrivateProfileString(char const *,char const *,char const *,char *,unsigned long,char const *)

        internal unsafe static uint GetPrivateProfileString(sbyte* lpAppName, sbyte* lpKeyName, sbyte* lpDefault, sbyte* lpReturnedString, uint nSize, sbyte* lpFileName)
        {
            // Forwards to the ANSI profile API with the same arguments, so the buffer and size
            // rules of GetPrivateProfileStringA apply.
            return GetPrivateProfileStringA(lpAppName, lpKeyName, lpDefault, lpReturnedString, nSize, lpFileName);
        }

        /// <summary>
        /// Same holder pattern, for g_pMymainpen. MainDlgOnCommand dereferences this global.
        /// </summary>
        internal unsafe static void CreateMainPenHolder()
        {
            ee* instance;
            bool constructed;
            ee* result;

            instance = (ee*)@new(4);
            constructed = false;
            try
            {
                if (instance != null)
                {
                    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
                    *(IntPtr*)instance = handle;
                    result = instance;
                }
                else
                {
                    result = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)instance);
                }
            }
            // Published only after the try/finally, like the other holders. A failed allocation
            // leaves g_pMymainpen null.
            g_pMymainpen = result;
        }

        internal unsafe static CRuntimeClass* GetMainDlgClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CMainDlg::DoDataExchange(class CDataExchange *)

        internal unsafe static void MainDlgDoDataExchange(CMainDlg* self, CDataExchange* pDX)
        {
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CMainDlg::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetMainDlgMessageMap(CMainDlg* self)
        {
            return dlj();
        }

        // int __cdecl senddata(unsigned int,char const *)

        internal unsafe static int senddata(uint socket, sbyte* data)
        {
            int sent;
            sbyte* end;
            sbyte* length;

            end = data;

            if (*data != 0)
            {
                do
                {
                    end = end + 1;
                } while (*end != 0);
            }
            // The length is a pointer difference stored in a pointer-typed variable, because that
            // is the type send takes here.
            length = (sbyte*)((nint)end - (nint)data);
            sent = send(socket, data, length, 0);
            return sent;
        }

        // protected: void __thiscall CMainDlg::OnTimer(unsigned int)

        internal unsafe static void MainDlgOnTimer(CMainDlg* self, uint nIDEvent)
        {
            WndDefault((CWnd*)self);
        }

        /// <summary>
        /// Does nothing while g_bshowPen is 0. Otherwise 0x1f and 0x20 call CreatEraser with 1 or 2
        /// and 0x21 calls EraserPage(1), recording 1, 2 or 3 at offset 0x124. The result is 1 in
        /// every case.
        /// </summary>
        internal unsafe static int MainDlgOnCommand(CMainDlg* self, uint wParam, int lParam)
        {
            GCHandle penHandle;

            if (g_bshowPen == 0)
            {
                return 1;
            }
            switch (wParam)
            {
                case 0x1f:
                    Sleep(10);
                    // The pen holder must have been created by CreateMainPenHolder. Its first word
                    // is read as the GCHandle value.
                    penHandle = (GCHandle)new IntPtr(*(int*)g_pMymainpen);
                    ((DrawtoolInterfacelib.DrawtoolInterface)penHandle.Target).CreatEraser(1);
                    *(int*)((nint)self + 0x124) = 1;
                    break;
                case 0x20:
                    Sleep(10);
                    penHandle = (GCHandle)new IntPtr(*(int*)g_pMymainpen);
                    ((DrawtoolInterfacelib.DrawtoolInterface)penHandle.Target).CreatEraser(2);
                    *(int*)((nint)self + 0x124) = 2;
                    break;
                case 0x21:
                    Sleep(10);
                    penHandle = (GCHandle)new IntPtr(*(int*)g_pMymainpen);
                    ((DrawtoolInterfacelib.DrawtoolInterface)penHandle.Target).EraserPage(1);
                    *(int*)((nint)self + 0x124) = 3;
                    break;
            }
            return 1;
        }

        // public: virtual int __thiscall CMainDlg::PreTranslateMessage(struct tagMSG *)

        internal unsafe static int MainDlgPreTranslateMessage(CMainDlg* self, tagMSG* pMsg)
        {
            uint message;
            int result;

            message = *(uint*)((nint)pMsg + 4);
            if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0x1b))
            {
                result = 1;
            }
            else
            {
                if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0x20))
                {
                    result = 1;
                }
                else
                {
                    if ((message == 0x100) && (*(int*)((nint)pMsg + 8) == 0xd))
                    {
                        result = 1;
                    }
                    else
                    {
                        if ((message == 0x104) && (*(int*)((nint)pMsg + 8) == 0x73))
                        {
                            result = 1;
                        }
                        else
                        {
                            result = dwo((CDialog*)self, pMsg);
                        }
                    }
                }
            }
            return result;
        }

        // int __cdecl MessageBox(struct HWND__ *,char const *,char const *,unsigned int)

        internal unsafe static int MessageBox(HWND__* hWnd, sbyte* lpText, sbyte* lpCaption, uint uType)
        {
            // Thin wrapper so narrow callers reach MessageBoxA directly.
            return MessageBoxA(hWnd, lpText, lpCaption, uType);
        }

        internal unsafe static CRuntimeClass* doc()
        {
            return GetWndClass();
        }

        internal unsafe static CRuntimeClass* GetPlayDialogClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CPlayDialog::DoDataExchange(class CDataExchange *)

        internal unsafe static void PlayDialogDoDataExchange(CPlayDialog* self, CDataExchange* pDX)
        {
            // Binds only control 0xd3, to the member at 0x74. PlayDialogFillScreen later resizes
            // that member.
            DDX_Control(pDX, 0xd3, (CWnd*)((nint)self + 0x74));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CPlayDialog::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetPlayDialogMessageMap(CPlayDialog* self)
        {
            return dom();
        }

        /// <summary>
        /// Resizes the dialog to the primary screen's full size, using SM_CXSCREEN and SM_CYSCREEN,
        /// and stretches the child at 0x74 to the same size starting at x = -3. It then records
        /// state 2 at 0xf8 and calls dwx with 0.
        /// </summary>
        internal unsafe static void PlayDialogFillScreen(CPlayDialog* self)
        {
            int screenWidth;
            int screenHeight;
            int window;

            screenWidth = GetSystemMetrics(0);
            screenHeight = GetSystemMetrics(1);
            // A null self passes window handle 0 to MoveWindow. dxn still gets self + 0x74 as its
            // target.
            if (self == null)
            {
                window = 0;
            }
            else
            {
                window = *(int*)((nint)self + 0x20);
            }
            MoveWindow(window, 0, 0, screenWidth, screenHeight, 1);
            dxn((CWnd*)((nint)self + 0x74), -3, 0, screenWidth, screenHeight, 1);
            *(int*)((nint)self + 0xf8) = 2;
            dwx((CWnd*)self, 0);
        }

        // protected: void __thiscall CPlayDialog::OnClose(void)

        internal unsafe static void PlayDialogOnClose(CPlayDialog* self)
        {
            *(int*)((nint)self + 0xf8) = 1;
            UnregisterHotKey(*(int*)((nint)self + 0x20), 0x5006);
            UnregisterHotKey(*(int*)((nint)self + 0x20), 0x5030);
            *(sbyte*)((nint)dxc(GetParent(*(int*)((nint)self + 0x20))) + 0x440) = 0;
            *(sbyte*)((nint)self + 0xf4) = 0;
            ebb((CDialog*)self);
        }

        // protected: void __thiscall CPlayDialog::OnTimer(unsigned int)

        internal unsafe static void PlayDialogOnTimer(CPlayDialog* self, uint nIDEvent)
        {
            // Only timer 1 drives dov. All timer IDs then reach WndDefault.
            if (nIDEvent == 1)
            {
                dov(self);
            }
            WndDefault((CWnd*)self);
        }

        // protected: virtual struct HBRUSH__ * __thiscall CPlayDialog::OnCtlColor(class CDC *,class CWnd *,unsigned int)

        internal unsafe static HBRUSH__* PlayDialogOnCtlColor(CPlayDialog* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
        {
            HBRUSH__* brushHandle;
            CBrush* brush;

            dxu((CWnd*)self, pDC, pWnd, nCtlColor);
            // As in DlgPlaybackOnCtlColor, the dxu result is ignored and the embedded brush, here
            // at 0xec, paints every control.
            brush = (CBrush*)((nint)self + 0xec);
            if (brush == null)
            {
                brushHandle = null;
            }
            else
            {
                brushHandle = *(HBRUSH__**)((nint)brush + 4);
            }
            return brushHandle;
        }

        internal unsafe static void ClearVariant(ATL.CComVariant* self)
        {
            // VariantClear releases whatever the variant holds and leaves it empty, so the same
            // variant can be cleared again.
            VariantClear((tagVARIANT*)self);
        }

        internal unsafe static void CreatePrintSaveHolder()
        {
            ee* instance;
            bool constructed;
            ee* result;

            instance = (ee*)@new(4);
            constructed = false;
            try
            {
                if (instance != null)
                {
                    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
                    *(IntPtr*)instance = handle;
                    result = instance;
                }
                else
                {
                    result = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)instance);
                }
            }
            // Fourth use of the holder pattern, published in g_pMyPrintsave.
            g_pMyPrintsave = result;
        }

        internal unsafe static CRuntimeClass* GetPrintSendDlgClass()
        {
            return GetDialogClass();
        }

        // public: void __thiscall CPrintSendDlg::DoDataExchange(class CDataExchange *)

        internal unsafe static void PrintSendDlgDoDataExchange(CPrintSendDlg* self, CDataExchange* pDX)
        {
            // IDs 0x1013 to 0x1018 map to six members 0x2e0 bytes apart, starting at 0x104. For
            // example, 0x1015 maps to 0x104 + 2 * 0x2e0 = 0x6c4.
            DDX_Control(pDX, 0x1001, (CWnd*)((nint)self + 0x90));
            DDX_Control(pDX, 0x1013, (CWnd*)((nint)self + 0x104));
            DDX_Control(pDX, 0x1014, (CWnd*)((nint)self + 0x3e4));
            DDX_Control(pDX, 0x1015, (CWnd*)((nint)self + 0x6c4));
            DDX_Control(pDX, 0x1016, (CWnd*)((nint)self + 0x9a4));
            DDX_Control(pDX, 0x1017, (CWnd*)((nint)self + 0xc84));
            DDX_Control(pDX, 0x1018, (CWnd*)((nint)self + 0xf64));
            DDX_Control(pDX, 0x101c, (CWnd*)((nint)self + 0x124c));
        }

        // protected: virtual struct AFX_MSGMAP * __thiscall CPrintSendDlg::GetMessageMap(void)

        internal unsafe static AFX_MSGMAP* GetPrintSendDlgMessageMap(CPrintSendDlg* self)
        {
            return dpn();
        }

        internal unsafe static void dpp(CPrintSendDlg* self)
        {
        }

        /// <summary>
        /// Posts 0xcd2 with wParam 0 to the window handle kept at 0x100, waits 200 ms, then posts
        /// 0xcd2 with wParam 1 and records mode 1 at 0xfc. The 0 always comes first, and the Sleep
        /// blocks the calling thread between the two posts.
        /// </summary>
        internal unsafe static void PrintSendDlgSetMode1(CPrintSendDlg* self)
        {
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 0, 0);
            Sleep(200);
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 1, 0);
            *(int*)((nint)self + 0xfc) = 1;
        }

        /// <summary>
        /// Same sequence as mode 1: the 0 first, then 2, with mode 2 stored at 0xfc.
        /// </summary>
        internal unsafe static void PrintSendDlgSetMode2(CPrintSendDlg* self)
        {
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 0, 0);
            Sleep(200);
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 2, 0);
            *(int*)((nint)self + 0xfc) = 2;
        }

        /// <summary>
        /// Same sequence with value 3. The mode at 0xfc is written only after both posts.
        /// </summary>
        internal unsafe static void PrintSendDlgSetMode3(CPrintSendDlg* self)
        {
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 0, 0);
            Sleep(200);
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 3, 0);
            *(int*)((nint)self + 0xfc) = 3;
        }

        /// <summary>
        /// Same sequence with value 4, recorded at 0xfc.
        /// </summary>
        internal unsafe static void PrintSendDlgSetMode4(CPrintSendDlg* self)
        {
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 0, 0);
            Sleep(200);
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 4, 0);
            *(int*)((nint)self + 0xfc) = 4;
        }

        /// <summary>
        /// Same sequence with value 5. The five mode setters differ only in this number.
        /// </summary>
        internal unsafe static void PrintSendDlgSetMode5(CPrintSendDlg* self)
        {
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 0, 0);
            Sleep(200);
            PostMessageA(*(int*)((nint)self + 0x100), 0xcd2, 5, 0);
            *(int*)((nint)self + 0xfc) = 5;
        }

    }
}
