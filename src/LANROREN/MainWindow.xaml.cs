/*
 * Hosts a native rendering library (classlibLVDLL) inside this WPF window and forwards the
 * window's sliders, toggles, menus and dialogs to it as plain calls. WindowSourceInitialized must
 * run first: it creates the library object, hands it the handle of a WinForms panel to draw into,
 * and registers three callbacks through which the library reports progress, the current playback
 * frame and undo/redo availability. Opening a model, resuming the cached session and resetting all
 * end in initAfterOpen, which enables the controls that stay disabled until then. Display and
 * toggle state is kept twice, in local flags and in the library, and each handler flips both
 * together.
 */
using libLV.classes;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;

namespace LANROREN
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Shared shape for all three library callbacks; the meaning of the arguments depends on
		/// the callback: FrameCallbackMain treats progress as a frame number, and
		/// UndoRedoCallbackMain treats progress as a button selector and isAutoHide as an enabled
		/// flag.
		/// </summary>
		public delegate void CallbackHandler(int progress, int isAutoHide, string strProcess);

		[DllImport("user32.dll",
				   CharSet = System.Runtime.InteropServices.CharSet.Auto,
				   EntryPoint = "PostMessage",
				   CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall,
				   SetLastError = true)]
		private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll",
				   CharSet = System.Runtime.InteropServices.CharSet.Auto,
				   EntryPoint = "SendMessage",
				   CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall,
				   SetLastError = true)]
		private static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Static, so it is shared by every MainWindow instance; it is created in
		/// WindowSourceInitialized, and every other handler calls it without a null check.
		/// </summary>
		static private libLV.classes.classlibLVDLL m_dll;
		public bool m_isReady = false;
		private double m_curWndLeft;             // 前UIのLeft座標
		private double m_curWndTop;              // 前UIのTop座標
		private bool m_isManualSetFramePos;
		private bool m_isPlay;
		private bool m_isClipPlane;
		private bool isRenderSkeleton = false;
		private bool isRenderRotationAxis = false;
		private bool isRenderSlice = true;
		private bool isRenderSurface = true;
		private bool isRenderSurfaceVertex = false;
		private bool isRenderLine = false;

		/// <summary>
		/// Also drives the four topology toggles: 0 means none of them is checked, and clicking the
		/// active toggle again returns the value to 0.
		/// </summary>
		private int m_curtopologyType;                       // 何の操作である事を示す. 0:nop, 1.Add 2.Connect 3.Cut 4.Shape

		/// <summary>
		/// -1 means neither spin toggle is checked; clicking the active spin toggle again returns
		/// the value to -1.
		/// </summary>
		private int m_curSpinType = -1;                         // 0-2:VSpin 3-5:HSpin

		int posMin = 100;
		int posMax = 0;

		CallbackHandler callbackData;
		CallbackHandler frameCallbackData;
		CallbackHandler undoRedoCallbackData;


		private BackgroundWorker Worker;


		public MainWindow()
		{
			InitializeComponent();
		}

		// 初期化処理
		private void WindowSourceInitialized(object sender, EventArgs e)
		{
			// Collapses the echo dock and rows 1 to 3 of the slice grid to zero height at startup.
			EchoBtnDock.Height = 0;
			gridSliceCtrl.RowDefinitions[1].Height =
				gridSliceCtrl.RowDefinitions[2].Height =
				gridSliceCtrl.RowDefinitions[3].Height = new GridLength(0);

			menuFile.IsEnabled = true;
			menuExit.Header = "Exit";

			m_curWndLeft = Left;
			m_curWndTop = Top;

			// The panel gives the library a native window to render into; it is placed in MainView
			// first, and reading Handle afterwards makes WinForms create that window handle.
			System.Windows.Forms.Panel owner = new System.Windows.Forms.Panel();

			MainView.Child = owner;

			IntPtr owner_handle = owner.Handle;

			m_dll = new classlibLVDLL();
			m_dll.SetWindowHandle(owner_handle);

			//コールバック関数の登録
			callbackData = new CallbackHandler(CallbackMain);
			// From here on, the library can call back into this window for progress, frame and
			// undo/redo updates.
			m_dll.SetCallback(CallbackMain);

			frameCallbackData = new CallbackHandler(FrameCallbackMain);
			m_dll.FrameSetCallback(FrameCallbackMain);

			undoRedoCallbackData = new CallbackHandler(UndoRedoCallbackMain);
			m_dll.UndoRedoSetCallback(UndoRedoCallbackMain);

			// メイン画面アクティブ(初期値はTrue)
			m_dll.SetMainWindowActive(true);

			// ProgressBarを非表示化
			this.progressBar1.Visibility = System.Windows.Visibility.Hidden;
			this.progressText.Visibility = System.Windows.Visibility.Hidden;
			this.MainGrid.Visibility = System.Windows.Visibility.Visible;

			//スライダーイベント
			sldSlicePos.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
			sldYAngle.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
			sldRAngle.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
			sldPAngle.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
			// Every slider stays disabled until initAfterOpen enables it after a model or cache
			// has loaded.
			sldSlicePos.IsEnabled = sldYAngle.IsEnabled = sldRAngle.IsEnabled = sldPAngle.IsEnabled = false;

			sldFramePos.MouseLeftButtonDown += new MouseButtonEventHandler(sldFramePos_MouseLeftButtonDown);
			sldFramePos.MouseLeftButtonUp += new MouseButtonEventHandler(sldFramePos_MouseLeftButtonUp);
			sldFramePos.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sldFramePos_ValueChanged);
			sldFramePos.IsEnabled = false;

			// 全体再生ボタンは最初は操作出来なくする。(アニメーション読み込みがある時点で操作出来る)
			btnPlayPause.IsEnabled = false;

			// An opacity of 0.3 marks undo and redo as unavailable; UndoRedoCallbackMain uses the
			// same value when the library reports that neither can be used.
			btnRedo.Opacity = btnUndo.Opacity = 0.3;
			menuSaveModel.IsEnabled = false;
		}

		private void sldFramePos_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// During playback, FrameCallbackMain moves the slider; returning here keeps that frame
			// from being sent back to the library.
			if (m_isPlay) {
				return;
			}
			Slider slider = (Slider)sender;

			double value = slider.Value;

			// The slider counts from 1 (initAfterOpen sets Minimum to 1) and the library counts
			// from 0, with the value rounded first: 3.6 gives (int)4.1 = 4, so the library
			// receives frame 3.
			m_dll.SetFrameNumber((int)(value + 0.5) - 1);
		}

		// スライダーイベント
		private void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Each slider's Uid holds an integer mode that tells the library which slider moved; a
			// non-numeric Uid makes int.Parse throw.
			int mode = int.Parse(((Slider)sender).Uid);
			Slider slider = (Slider)sender;

			double value = slider.Value;

			m_dll.SetSliderPos(mode, (int)(value + 0.5));
		}

		// 左右スプリッター
		private void MainSplitter_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
		{
			// The hosted view stays hidden for the whole drag and is shown again in DragCompleted.
			MainView.Visibility = Visibility.Hidden;
		}
		private void MainSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
		{
			MainView.Visibility = Visibility.Visible;
		}

		// レイアウト
		private void btnLayout_Selected(object sender, RoutedEventArgs e)
		{
		}

		// 全画面表示 マウスが離れたとき
		private void btnFullScreen_MouseLeave(object sender, MouseEventArgs e)
		{
			// Re-syncs the button with the full-screen state, which is tracked by Topmost; setting
			// false and then true makes WPF raise Unchecked and Checked, so the button ends up
			// checked.
			if (Topmost) {
				btnFullScreen.IsChecked = false;
				btnFullScreen.IsChecked = true;
			}
			else {
				btnFullScreen.IsChecked = false;
			}
		}
		// 全画面表示
		private void btnFullScreen_Click(object sender, RoutedEventArgs e)
		{
			menuSwitchFullScreen(sender, e);
		}
		// 全画面表示の切替
		private void menuSwitchFullScreen(object sender, RoutedEventArgs e)
		{
			// Topmost doubles as the full-screen flag, and btnFullScreen_MouseLeave reads it too.
			if (!Topmost) {
				MainView.Visibility = Visibility.Hidden;

				// The window returns to Normal before the style changes and is maximized
				// afterwards, so the maximized size is taken with the borderless, non-resizable
				// style.
				WindowState = System.Windows.WindowState.Normal;
				ResizeMode = System.Windows.ResizeMode.NoResize;
				WindowStyle = System.Windows.WindowStyle.None;
				WindowState = System.Windows.WindowState.Maximized;

				Topmost = true;
				MainView.Visibility = Visibility.Visible;
				btnFullScreen.IsChecked = true;
			}
			else {
				// Leaving full screen restores the border and resizing but does not change
				// WindowState.
				MainView.Visibility = Visibility.Hidden;

				ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
				WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
				Topmost = false;

				MainView.Visibility = Visibility.Visible;
				btnFullScreen.IsChecked = false;
			}
		}

		// 拡大 クリック
		private void btnZoom_Click(object sender, RoutedEventArgs e)
		{
		}
		// 拡大 マウスが離れたとき
		private void btnZoom_MouseLeave(object sender, MouseEventArgs e)
		{
			// isClicked is fixed at true, so leaving the button always leaves it checked.
			bool isClicked = true;
			if (isClicked) {
				btnZoom.IsChecked = false;
				btnZoom.IsChecked = true;
			}
			else {
				btnZoom.IsChecked = false;
			}
		}

		// 投与量指示サイズ(一時的に)
		private void menuDosePrescription_Click(object sender, RoutedEventArgs e)
		{
		}

		// 処理の進捗を受け取ったとき
		public void CallbackMain(int progress, int isAutoHide, string strProcess)
		{
			// Any value other than 100 shows the bar and its text. At 100, they are hidden only
			// when isAutoHide is 1; with any other isAutoHide, their visibility is left as it was.
			if (100 != progress) {
				this.progressBar1.Visibility = System.Windows.Visibility.Visible;
				this.progressText.Visibility = System.Windows.Visibility.Visible;
			}
			this.progressBar1.Value = progress;
			this.progressText.Text = strProcess;
			if ((100 == progress) && (1 == isAutoHide)) {
				this.progressBar1.Visibility = System.Windows.Visibility.Hidden;
				this.progressText.Visibility = System.Windows.Visibility.Hidden;
			}

			// Runs pending UI messages so the bar and text repaint before control returns to the
			// library.
			System.Windows.Forms.Application.DoEvents();
		}
		// 再生時次のフレームを取ってきたとき
		public void FrameCallbackMain(int progress, int isAutoHide, string strProcess)
		{
			// Because m_isPlay is true while playing, the ValueChanged handler ignores this
			// change, so the frame is not echoed back to the library.
			this.sldFramePos.Value = progress;
			
			System.Windows.Forms.Application.DoEvents();
		}
		// undo-redo時
		public void UndoRedoCallbackMain(int progress, int isAutoHide, string strProcess)
		{
			// isAutoHide 0 disables the chosen button and dims it; any other value enables it at
			// full opacity. progress 1 selects Undo and 2 selects Redo, so (2, 1) enables Redo,
			// and any other progress only pumps messages.
			bool isValid = true;
			double undoRedoOpacity = 1.0;
			if (0 == isAutoHide) {
				isValid = false;
				undoRedoOpacity = 0.3;
			}
			if (1 == progress) {
				btnUndo.IsEnabled = isValid;
				btnUndo.Opacity = undoRedoOpacity;
			}
			else if (2 == progress) {
				btnRedo.IsEnabled = isValid;
				btnRedo.Opacity = undoRedoOpacity;
			}
			
			System.Windows.Forms.Application.DoEvents();
		}

		// メインフレームとアクティブな時
		private void Window_Activated(object sender, EventArgs e)
		{
			m_dll.SetMainWindowActive(true);
		}
		// メインフレームと非アクティブな時
		private void Window_Deactivated(object sender, EventArgs e)
		{
			m_dll.SetMainWindowActive(false);
		}

		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Reports 101 steps, 0 to 100, about 10 ms apart, and stops early once cancellation is
			// requested.
			for (int i = 0; i <= 100; i++) {
				if (Worker.CancellationPending) {
					return;
				}
				Worker.ReportProgress(i);
				Thread.Sleep(10);
			}
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			progressBar1.Value = e.ProgressPercentage;
			// The text shows the bar's numeric value.
			progressText.Text = progressBar1.Value.ToString();
		}

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			progressBar1.Visibility = System.Windows.Visibility.Hidden;
		}

		// 終了選択時
		private void menuExit_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		// 終了時
		private void MainFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs for every way the window closes, including menuExit and the restart request
			// after a model switch.
			m_dll.OnExit();
		}
		#region 下部メニュー
		// モデルを開く
		private void menuOpenFile_Click(object sender, RoutedEventArgs e)
		{
			// Only an explicit Yes continues.
			MessageBoxResult result = MessageBox.Show("前回の編集情報を削除してよろしいでしょうか？", "キャッシュ削除", MessageBoxButton.YesNo);
			if (MessageBoxResult.Yes != result) {
				return;
			}
			int iret;

			iret = m_dll.OnOpen();
			// A non-zero return means the open failed; the message is shown and no control is
			// enabled.
			if (0 != iret) {
				MessageBox.Show("モデルを開くことができません。他のモデルを選択して下さい");
				return;
			}
			
			menuOpenPrevious.IsEnabled = false;

			initAfterOpen();
		}
		// 前回の作業で開く
		private void menuOpenPrevious_Click(object sender, RoutedEventArgs e)
		{
			int iret;

			// Resumes from the library's cached session instead of a newly chosen model, with the
			// same non-zero-means-failure rule as OnOpen.
			iret = m_dll.OnOpenCache();
			if (0 != iret) {
				MessageBox.Show("前回の作業を開始できません。「モデルを選択して開始」メニューを選択して下さい");
				return;
			}

			initAfterOpen();
		}

		// 開始した後の初期化処理を行う
		private void initAfterOpen()
		{
			double frameMax;

			menuOpenPrevious.IsEnabled = false;

			sldSlicePos.IsEnabled = sldYAngle.IsEnabled = sldRAngle.IsEnabled = sldPAngle.IsEnabled = true;
			sldFramePos.IsEnabled = true;
			btnPlayPause.IsEnabled = true;

			menuSaveModel.IsEnabled = true;

			// When the count is 0 or less, the slider range is left unchanged. With 30 frames, the
			// slider runs from 1 to 30, which sldFramePos_ValueChanged maps to library frames 0 to
			// 29.
			frameMax = m_dll.GetFrameCount();
			if (frameMax > 0) {
				sldFramePos.Minimum = 1.0;
				sldFramePos.Maximum = frameMax;
			}

			// トポロジ関連初期化
			btnClipPlane.IsChecked = false;
			// The button and the flag are cleared together because btnClipPlane_Click decides from
			// m_isClipPlane alone.
			m_isClipPlane = false;          //クリップ平面のチェックを外す。

			//初期化ボタン
			btnReset.IsEnabled = true;

			// 四角トグル(頂点以下を追加)
			ToggleButton[] topologyButtons = new ToggleButton[]
			{
				checkAdd,
				checkConnect,
				checkCut,
				checkShape
			};


			// Clears all four toggles and tells the library that no topology operation is active.
			for (int i = 0; i < 4; i++) {
				topologyButtons[i].IsChecked = false;
			}
			m_curtopologyType = 0;		// 機能なし

			m_dll.SetTopologyType((char)m_curtopologyType);
		}
		#endregion

		#region 四角トグル(頂点以下を追加)
		private void btnTopology_Click(object sender, RoutedEventArgs e)
		{
			// Example: with the current type at 2, clicking the toggle whose Uid is 2 sets the
			// type to 0 and leaves all toggles unchecked, while clicking the toggle whose Uid is 3
			// sets the type to 3 and checks only that toggle.
			ToggleButton button = (ToggleButton)sender;
			int topologyType = int.Parse(button.Uid);
			if (topologyType == m_curtopologyType) {
				m_curtopologyType = 0;
			}
			else {
				m_curtopologyType = topologyType;
			}

			// 四角トグル(頂点以下を追加)
			ToggleButton[] topologyButtons = new ToggleButton[]
			{
				checkAdd,
				checkConnect,
				checkCut,
				checkShape
			};


			for (int i = 0; i < 4; i++) {
				topologyButtons[i].IsChecked = false;
			}
			if (0 != m_curtopologyType) {
				button.IsChecked = true;
			}

			// The library gets the same 0-to-4 value, cast to char.
			m_dll.SetTopologyType((char)m_curtopologyType);
		}
#endregion
		#region 「表示」

		// 「表示」において渡されるパラメーターから表示・非表示のフラグを変更するメソッド
		private void updateMenuItem()
		{
			// Menu check marks come only from the local flags and are never read back from the
			// library, so the flags' start values must match the library's initial display state.
			this.menuRenderSkelton.IsChecked = this.isRenderSkeleton;
			this.menuRenderRotateAxis.IsChecked = this.isRenderRotationAxis;
			this.menuRenderClipPlane.IsChecked = this.isRenderSlice;
			this.menuRenderSurface.IsChecked = this.isRenderSurface;
			this.menuRenderNode.IsChecked = this.isRenderSurfaceVertex;
			this.menuRenderMesh.IsChecked = this.isRenderLine;

			// Each combined item shows as checked only while both of its flags are set.
			this.menuRenderSkeltonAndMesh.IsChecked = (this.isRenderSkeleton && this.isRenderLine);
			this.menuRenderSkeltonAndNode.IsChecked = (this.isRenderSkeleton && this.isRenderSurfaceVertex);
		}

		// 骨格構造を表示する
		private void menuRenderSkelton_Click(object sender, RoutedEventArgs e)
		{
			// 骨格の表示フラグを変更
			this.isRenderSkeleton = !this.isRenderSkeleton;

			// The local flag was flipped just before, and the library toggles its own state here;
			// the two stay in step only because both always change together.
			m_dll.OnRenderSkeleton();

			this.updateMenuItem();
		}
		// 回転軸を表示する
		private void menuRenderRotateAxis_Click(object sender, RoutedEventArgs e)
		{
			// 回転軸の表示フラグを変更
			this.isRenderRotationAxis = !this.isRenderRotationAxis;

			m_dll.OnRenderRotationaxis();

			this.updateMenuItem();
		}
		// クリップ平面を表示する
		private void menuRenderClipPlane_Click(object sender, RoutedEventArgs e)
		{
			// クリップ平面の表示フラグを変更
			this.isRenderSlice = !this.isRenderSlice;

			m_dll.OnRenderSlice();

			this.updateMenuItem();
		}
		// 面画像を表示する
		private void menuRenderSurface_Click(object sender, RoutedEventArgs e)
		{
			// 表面の表示フラグを変更
			this.isRenderSurface = !this.isRenderSurface;

			m_dll.OnRenderSurface();

			this.updateMenuItem();
		}
		// 表面からの頂点画像を表示する
		private void menuRenderNode_Click(object sender, RoutedEventArgs e)
		{
			// 面からの頂点の表示フラグを変更
			this.isRenderSurfaceVertex = !this.isRenderSurfaceVertex;

			m_dll.OnRenderSurfacevertex();

			this.updateMenuItem();
		}
		// 面からのメッシュ線を表示する
		private void menuRenderMesh_Click(object sender, RoutedEventArgs e)
		{
			// メッシュ線の表示フラグを変更
			this.isRenderLine = !this.isRenderLine;

			m_dll.OnRenderLine();

			this.updateMenuItem();
		}
		// 骨格を表示し、且つ面からのメッシュ線のデータも用いる
		private void menuRenderSkeltonAndMesh_Click(object sender, RoutedEventArgs e)
		{
			// 骨格の表示フラグを変更
			this.isRenderSkeleton = !this.isRenderSkeleton;
			// Example: from skeleton off, one click sets skeleton and mesh lines on and the
			// surface off; a second click sets skeleton and mesh lines off and the surface back
			// on.
			this.isRenderLine = this.isRenderSkeleton;

            //骨格表示の場合はサーフェス非表示
			this.isRenderSurface = !this.isRenderSkeleton;

			m_dll.OnRenderSkeletonLine();

			this.updateMenuItem();
		}
		// 骨格を表示し、且つ面からの頂点データも用いる
		private void menuRenderSkeltonAndNode_Click(object sender, RoutedEventArgs e)
		{
			// 骨格の表示フラグを変更
			this.isRenderSkeleton = !this.isRenderSkeleton;
			// Works like the mesh variant, with surface vertices taking the place of mesh lines.
			this.isRenderSurfaceVertex = this.isRenderSkeleton;

            //骨格表示の場合はサーフェス非表示
            this.isRenderSurface = !this.isRenderSkeleton;

			m_dll.OnRenderSkeletonSurfacevertex();

			this.updateMenuItem();
		}
		#endregion

		// テキストボックスの文字列がある場合、テキストボックスに入った時点で全選択する
		private void textBox_Enter(object sender, RoutedEventArgs e)
		{
			// Selects all existing text when the box is entered; an empty box is left alone.
			TextBox textBox = (TextBox)sender;
			if (textBox.Text.Length > 0) {
				textBox.SelectAll();
			}
		}

		#region GL視点
		// GL視点位置変更
		private void btnGLViewPosition(object sender, RoutedEventArgs e)
		{
			// Jumps to a preset view given by the button's Uid, then clears both spin toggles and
			// sets the spin type back to -1.
			int mode = int.Parse(((Button)sender).Uid);
			m_dll.SetGLViewPosition(mode);

			// 自転トグル
			ToggleButton[] spinButtons = new ToggleButton[]
			{
				checkVSpin,
				checkHSpin
			};

			for (int i = 0; i < spinButtons.Count(); i++) {
				spinButtons[i].IsChecked = false;
			}
			m_curSpinType = -1;
		}

		// GL視点自転
		private void btnGLViewSpin(object sender, RoutedEventArgs e)
		{
			// Passes the Uid straight to the library without touching the spin toggles or
			// m_curSpinType.
			int mode = int.Parse(((Button)sender).Uid);
			m_dll.SetGLViewSpin(mode);
		}
		// GL視点自転ボタン
		private void checkSpin_Click(object sender, RoutedEventArgs e)
		{
			ToggleButton button = (ToggleButton)sender;
			int spinType = int.Parse(button.Uid);
			// Works like the topology toggles: clicking the active button clears the selection and
			// unchecks both buttons.
			if (spinType == m_curSpinType) {
				m_curSpinType = -1;
			}
			else {
				m_curSpinType = spinType;
			}

			// 自転トグル
			ToggleButton[] spinButtons = new ToggleButton[]
			{
				checkVSpin,
				checkHSpin
			};


			for (int i = 0; i < spinButtons.Count(); i++) {
				spinButtons[i].IsChecked = false;
			}
			if (-1 != m_curSpinType) {
				button.IsChecked = true;
			}


			// The library receives the button's own Uid both when the button is selected and when
			// a second click deselects it.
			m_dll.SetGLViewSpin(spinType);
		}
		#endregion

		#region 再生ボタン
		// 再生ボタン(アニメーションボタン)
		private void btnPlayPause_Click(object sender, RoutedEventArgs e)
		{
			// The library toggles playback first. The frame slider is then disabled during play so
			// that dragging it cannot compete with FrameCallbackMain.
			m_dll.OnPlayPause();
			m_isPlay = !m_isPlay;
			if (m_isPlay) {
				btnPlayPause.Content = "停止";
				sldFramePos.IsEnabled = false;
			}
			else {
				btnPlayPause.Content = "再生";
				sldFramePos.IsEnabled = true;
			}
		}
		private void sldFramePos_MouseLeftButtonClick(object sender, MouseButtonEventArgs e)
		{
			m_isManualSetFramePos = true;
		}
		private void sldFramePos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The flag is true while the left button is held down on the frame slider and becomes
			// false again on release.
			m_isManualSetFramePos = true;
		}
		private void sldFramePos_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			m_isManualSetFramePos = false;
		}
		#endregion 

		#region undoとredo
		// undo-redo
		private void btnUndoRedo_Click(object sender, RoutedEventArgs e)
		{
			// The button's Uid tells the library whether to undo or redo; the button states then
			// arrive later through UndoRedoCallbackMain.
			int mode = int.Parse(((Button)sender).Uid);
			m_dll.OnUndoRedo(mode);
		}
#endregion

		//モデル保存（追加）
		private void menuSaveModel_Click(object sender, RoutedEventArgs e)
		{
			// The model is saved only when the dialog returns OK; cancelling does nothing.
			System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();

			// デフォルトのファイル名
			dlg.FileName = "newModel.obj";
			// デフォルトのフィルタ
			dlg.Filter = "OBJ(*.obj)|*.obj";
			// デフォルトのフィルタのインデックス
			dlg.FilterIndex = 0;
			// ダイアログのタイトル
			dlg.Title = "Please select the path to save the current model.";
			// ディレクトリの復元
			dlg.RestoreDirectory = true;
			//既存のファイル名を指定したとき上書き確認メッセージを表示する
			dlg.OverwritePrompt = true;
			//存在しないパスを指定したとき警告を表示する
			dlg.CheckPathExists = true;
			// ファイルを保存するダイアログを表示
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// OKボタンが押されたら保存処理
				m_dll.OnSaveCurrentModel(dlg.FileName);
			}
		}

		//モデル切替（追加）
		private void menuSelectModel_Click(object sender, RoutedEventArgs e)
		{
			// CheckFileExists and CheckPathExists make the dialog reject missing files before OK
			// can return.
			System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

			// デフォルトのフィルタ
			dlg.Filter = "Cardio Designer Model File(*.obj)|*.obj|All Files(*.*)|*.*";
			// デフォルトのフィルタのインデックス
			dlg.FilterIndex = 0;
			// ダイアログのタイトル
			dlg.Title = "モデルファイルを選択してください";
			// ディレクトリの復元
			dlg.RestoreDirectory = true;
			//存在しないファイルの名前が指定されたとき警告を表示する
			dlg.CheckFileExists = true;
			//存在しないパスが指定されたとき警告を表示する
			dlg.CheckPathExists = true;
			// ファイルを開くダイアログを表示
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				// OKボタンが押されたらモデル切替処理
				int canReadModel = 1;
				// canReadModel starts at 1 and the library may change it. If it is still 1, the
				// application closes so the new model takes effect on restart.
				m_dll.OnSelectModel(dlg.FileName, ref canReadModel);
				if (1 == canReadModel) {
					MessageBox.Show("Pleast restart this software to apply the selected model.");
					// Closing runs MainFrame_Closing, so the library's OnExit still runs before
					// the restart.
					Close();
				}
			}
		}

		//クリップ平面表示
		private void btnClipPlane_Click(object sender, RoutedEventArgs e)
		{
			// m_isClipPlane is the source of truth: it is flipped and the button is re-set to
			// match. The false-then-true pair raises Checked again even if the button was already
			// checked. The library is then told the new state.
			if (!m_isClipPlane) {
				btnClipPlane.IsChecked = false;
				btnClipPlane.IsChecked = true;
				m_isClipPlane = true;
			}
			else {
				btnClipPlane.IsChecked = false;
				m_isClipPlane = false;
			}
			m_dll.SetClipPlane(m_isClipPlane);
		}

		//クリップ平面表示 ボタンから離れたとき
		private void btnClipPlane_MouseLeave(object sender, MouseEventArgs e)
		{
			// Keeps the button's check mark matched to m_isClipPlane when the mouse leaves.
			if (m_isClipPlane) {
				btnClipPlane.IsChecked = false;
				btnClipPlane.IsChecked = true;
			}
			else {
				btnClipPlane.IsChecked = false;
			}
		}

		//最初の状態に戻す（初期化ボタン）
		private void btnReset_Click(object sender, RoutedEventArgs e)
		{
			// Asks for confirmation first, and only an explicit Yes continues. A non-zero return
			// from the reset cache stops here with a message; on success, the window goes through
			// the same initialization as after opening a model.
			MessageBoxResult result = MessageBox.Show("リセットを行うと、今までの操作履歴が削除されますが、よろしいでしょうか？", "操作リセット", MessageBoxButton.YesNo);
			if (MessageBoxResult.Yes != result) {
				return;
			}
			int iret;

			iret = m_dll.OnReadResetCache();
			if (0 != iret) {
				MessageBox.Show("リセット用データを開くことができません。");
				return;
			}

			menuOpenPrevious.IsEnabled = false;

			initAfterOpen();
		}
	}
}
