/*
 * Wraps the native libLV.dll in a disposable class. Each public method maps onto one exported
 * function through P/Invoke and hands back that function's int result unchanged. Construction
 * calls libLV_Create, and disposal or finalization calls libLV_Destroy, so the native calls in
 * between run during that span. The externs take no instance handle, so every instance drives the
 * same native library state. Three callback delegates are kept in fields so that progress, frame
 * and undo/redo notifications can reach managed code while native code holds pointers to them.
 */
using System;
using System.Runtime.InteropServices;

namespace libLV.classes
{
    public class classlibLVDLL : IDisposable
    {
        #region Base
        [DllImport("libLV.dll", EntryPoint = "libLV_Create")]
        private static extern int libLV_Create();
        [DllImport("libLV.dll", EntryPoint = "libLV_Destroy")]
        private static extern int libLV_Destroy();
        [DllImport("libLV.dll", EntryPoint = "libLV_set_WindowHandle")]
        private static extern int libLV_set_WindowHandle(IntPtr hMain);
        /// <summary>
        /// Returns nothing, so the native result code is dropped here, while every other public
        /// wrapper passes its code back to the caller.
        /// </summary>
        public void SetWindowHandle(IntPtr hMain)
        {
            libLV_set_WindowHandle(hMain);
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_SetCallback")]
        private static extern int libLV_SetCallback(CallbackHandler callback);

        [DllImport("libLV.dll", EntryPoint = "libLV_FrameSetCallback")]
        private static extern int libLV_FrameSetCallback(CallbackHandler callback);

        [DllImport("libLV.dll", EntryPoint = "libLV_UndoRedoSetEnable")]
        private static extern int libLV_UndoRedoSetEnable(CallbackHandler callback);

        [DllImport("libLV.dll", EntryPoint = "libLV_SetMainWindowActive")]
        private static extern int libLV_SetMainWindowActive(bool isActive);

        [DllImport("libLV.dll", EntryPoint = "libLV_Exit")]
        private static extern int libLV_Exit();
        /// <summary>
        /// These fields hold the last delegate passed to each registration method. The marshaler
        /// gives native code a function pointer that does not keep the delegate alive, so without
        /// this reference the garbage collector could reclaim it while libLV still calls it.
        /// </summary>
        private CallbackHandler callbackData = null;
        private CallbackHandler frameCallbackData = null;
        private CallbackHandler undoRedoCallbackData = null;

        /// <summary>
        /// Initialises the native library as soon as the wrapper exists; the return code of
        /// libLV_Create is dropped.
        /// </summary>
        public classlibLVDLL()
        {
            libLV_Create();
        }
        //析构方法
        ~classlibLVDLL()
        {

            // Passes false from the finalizer; the m_Disposed check in Dispose(bool) still stops a
            // second libLV_Destroy if Dispose was already called.
            Dispose(false);
        }
        //显式的回收实现方法
        public void Dispose()
        {
            Dispose(true);
        }
        //被隐藏的显式实现方法
        bool m_Disposed = false;
        /// <summary>
        /// Calls libLV_Destroy at most once per instance: the first call, from Dispose or the
        /// finalizer, sets m_Disposed, and later calls only set it to true again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                libLV_Destroy();
            }
            m_Disposed = true;
        }
        /// <summary>
        /// Returns libLV_Exit's code and leaves m_Disposed untouched, so libLV_Destroy still runs
        /// later on Dispose or finalization.
        /// </summary>
        public int OnExit()
        {
            return libLV_Exit();
        }
        /// <summary>
        /// The signature native code calls back with. By P/Invoke defaults the function pointer
        /// uses the platform calling convention, and strProcess is marshalled from an ANSI string.
        /// </summary>
        public delegate void CallbackHandler(int progress, int isAutoHide, string strProcess);

        /// <summary>
        /// Stores the delegate before registering it. Registering again replaces the field, so the
        /// previous delegate becomes collectable; passing null stores and forwards null.
        /// </summary>
        public int SetCallback(CallbackHandler callback)
        {
            callbackData = callback;
            return libLV_SetCallback(callback);
        }
        public int FrameSetCallback(CallbackHandler frameCallback)
        {
            frameCallbackData = frameCallback;
            return libLV_FrameSetCallback(frameCallback);
        }
        public int UndoRedoSetCallback(CallbackHandler undoRedoCallback)
        {
            undoRedoCallbackData = undoRedoCallback;
            return libLV_UndoRedoSetEnable(undoRedoCallback);
        }

        /// <summary>
        /// A bool is marshalled by default as a four-byte Win32 BOOL, so true arrives as 1 and
        /// false as 0.
        /// </summary>
        public int SetMainWindowActive(bool isActive)
        {
            return libLV_SetMainWindowActive(isActive);
        }

        #endregion
        #region Open
        public int OnOpen()
        {
            return libLV_OnOpen();
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_OnOpen")]
        private static extern int libLV_OnOpen();

        public int OnOpenCache()
        {
            return libLV_OnOpenCache();
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_OnOpenCache")]
        private static extern int libLV_OnOpenCache();

        /// <summary>
        /// DllImport's default character set is ANSI, so topologyType crosses as a single byte, and
        /// characters outside the current code page cannot be represented.
        /// </summary>
        public int SetTopologyType(char topologyType)
        {
            return libLV_SetTopologyType(topologyType);
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_SetTopologyType")]
        private static extern int libLV_SetTopologyType(char topologyType);

        /// <summary>
        /// sldID picks the slider and sldPos gives its position. Both pass as 32-bit ints with no
        /// range check here, so any bounds are applied inside libLV.
        /// </summary>
        public int SetSliderPos(int sldID, int sldPos)
        {
            return libLV_SetSliderPos(sldID, sldPos);
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_SetSliderPos")]
        private static extern int libLV_SetSliderPos(int sldID, int sldPos);
        #endregion
        #region Render
        public int OnRenderSkeleton()
        {
            return libLV_OnRenderSkeleton();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderSkeleton")]
        private static extern int libLV_OnRenderSkeleton();

        public int OnRenderRotationaxis()
        {
            return libLV_OnRenderRotationaxis();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderRotationaxis")]
        private static extern int libLV_OnRenderRotationaxis();

        public int OnRenderSlice()
        {
            return libLV_OnRenderSlice();
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderSlice")]
        private static extern int libLV_OnRenderSlice();
        public int OnRenderSurface()
        {
            return libLV_OnRenderSurface();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderSurface")]
        private static extern int libLV_OnRenderSurface();

        public int OnRenderSurfacevertex()
        {
            return libLV_OnRenderSurfacevertex();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderSurfacevertex")]
        private static extern int libLV_OnRenderSurfacevertex();

        public int OnRenderLine()
        {
            return libLV_OnRenderLine();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderLine")]
        private static extern int libLV_OnRenderLine();


        public int OnRenderSkeletonLine()
        {
            return libLV_OnRenderSkeletonLine();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderSkeletonLine")]
        private static extern int libLV_OnRenderSkeletonLine();


        public int OnRenderSkeletonSurfacevertex()
        {
            return libLV_OnRenderSkeletonSurfacevertex();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnRenderSkeletonSurfacevertex")]
        private static extern int libLV_OnRenderSkeletonSurfacevertex();

        public int SetClipPlane(bool isClipPlane)
        {
            return libLV_SetClipPlane(isClipPlane);
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_SetClipPlane")]
        private static extern int libLV_SetClipPlane(bool isClipPlane);

        /// <summary>
        /// viewPosition here and spinDir below are forwarded as raw ints; what each value means is
        /// decided inside libLV.
        /// </summary>
        public int SetGLViewPosition(int viewPosition)
        {
            return libLV_SetGLViewPosition(viewPosition);
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_SetGLViewPosition")]
        private static extern int libLV_SetGLViewPosition(int viewPosition);

        public int SetGLViewSpin(int spinDir)
        {
            return libLV_SetGLViewSpin(spinDir);
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_SetGLViewSpin")]
        private static extern int libLV_SetGLViewSpin(int spinDir);
        #endregion

        #region TimeSeries

        /// <summary>
        /// Returns whatever count libLV reports. SetFrameNumber likewise passes frameNum through
        /// unchecked, so any range check on the frame number happens in libLV.
        /// </summary>
        public int GetFrameCount()
        {
            return libLV_GetFrameCount();
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_GetFrameCount")]
        private static extern int libLV_GetFrameCount();

        public int SetFrameNumber(int frameNum)
        {
            return libLV_SetFrameNumber(frameNum);
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_SetFrameNumber")]
        private static extern int libLV_SetFrameNumber(int frameNum);

        public int OnPlayPause()
        {
            return libLV_OnPlayPause();
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnPlayPause")]
        private static extern int libLV_OnPlayPause();
        #endregion

        #region  Undoredo

        /// <summary>
        /// cmdID is forwarded as a raw int; which values mean undo or redo is decided in libLV.
        /// </summary>
        public int OnUndoRedo(int cmdID)
        {
            return libLV_OnUndoRedo(cmdID);
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnUndoRedo")]
        private static extern int libLV_OnUndoRedo(int cmdID);

        #endregion
        #region Save
        /// <summary>
        /// strPath is marshalled as an ANSI string by default, so path characters outside the
        /// current code page cannot be represented.
        /// </summary>
        public int OnSaveCurrentModel(string strPath)
        {
            return libLV_OnSaveCurrentModel(strPath);
        }

        [DllImport("libLV.dll", EntryPoint = "libLV_OnSaveCurrentModel")]
        private static extern int libLV_OnSaveCurrentModel(string strPath);
        #endregion


        #region Select

        /// <summary>
        /// canReadModel is passed by reference, so libLV can write a value into the caller's
        /// variable in addition to returning the method's code.
        /// </summary>
        public int OnSelectModel(string strPath, ref int canReadModel)
        {
            return libLV_OnSelectModel(strPath, ref canReadModel);
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_OnSelectModel")]
        private static extern int libLV_OnSelectModel(string strPath, ref int canReadModel);
        #endregion

        /// <summary>
        /// Forwards to libLV_OnReadResetCache and returns its code; like the other wrappers it
        /// keeps no state of its own.
        /// </summary>
        public int OnReadResetCache()
        {
            return libLV_OnReadResetCache();
        }
        [DllImport("libLV.dll", EntryPoint = "libLV_OnReadResetCache")]
        private static extern int libLV_OnReadResetCache();

    }
}
