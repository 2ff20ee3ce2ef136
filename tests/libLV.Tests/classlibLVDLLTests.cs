using libLV.classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace libLV.Tests
{
	/// <summary>
	/// Drives the wrapper as MainWindow does, against the stand-in engine. The native state is one
	/// per process, so these tests stay in one class and run one after another, each in a working
	/// directory of its own, where the engine keeps its files.
	/// </summary>
	public class classlibLVDLLTests : IDisposable
	{
		private const string TwoFrames = "o frame1\nv 0 0 0\nv 1 0 0\no frame2\nv 0 1 0\nv 1 1 0\n";
		private readonly string m_previousDirectory = Environment.CurrentDirectory;
		private readonly string m_directory = Directory.CreateTempSubdirectory().FullName;
		private readonly List<(int, int, string)> m_progress = new(), m_frames = new(), m_undoRedo = new();

		public classlibLVDLLTests()
		{
			Environment.CurrentDirectory = m_directory;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = m_previousDirectory;
			Directory.Delete(m_directory, true);
		}

		// As WindowSourceInitialized starts the engine. Only the wrapper holds the callbacks.
		private classlibLVDLL Start()
		{
			classlibLVDLL dll = new classlibLVDLL();
			dll.SetWindowHandle(IntPtr.Zero);
			dll.SetCallback((progress, isAutoHide, strProcess) => m_progress.Add((progress, isAutoHide, strProcess)));
			dll.FrameSetCallback((progress, isAutoHide, strProcess) => m_frames.Add((progress, isAutoHide, strProcess)));
			dll.UndoRedoSetCallback((progress, isAutoHide, strProcess) => m_undoRedo.Add((progress, isAutoHide, strProcess)));
			dll.SetMainWindowActive(true);
			return dll;
		}

		// Switch model, the restart it asks for, then start with the selected model. The collection
		// before opening makes a callback that the wrapper dropped fail when the engine calls it.
		private classlibLVDLL StartWithModel(string model)
		{
			File.WriteAllText("model.obj", model);
			int canReadModel = 1;
			using (classlibLVDLL dll = Start()) {
				Assert.Equal(0, dll.OnSelectModel(Path.GetFullPath("model.obj"), ref canReadModel));
				Assert.Equal(1, canReadModel);
				dll.OnExit();
			}
			classlibLVDLL restarted = Start();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Assert.Equal(0, restarted.OnOpen());
			return restarted;
		}

		[Fact]
		public void SelectedModelOpensWithProgress()
		{
			using classlibLVDLL dll = StartWithModel(TwoFrames);

			Assert.Equal(new[] { (0, 0), (100, 1) }, m_progress.Select(p => (p.Item1, p.Item2)));
			Assert.All(m_progress, p => Assert.NotEmpty(p.Item3));
			Assert.Equal(2, dll.GetFrameCount());
			Assert.Equal(new[] { (1, 0), (2, 0) }, m_undoRedo.Select(u => (u.Item1, u.Item2)));
		}

		[Fact]
		public void PreviousWorkResumesAfterExitUntilAModelIsOpened()
		{
			using (classlibLVDLL dll = StartWithModel(TwoFrames)) {
				dll.OnExit();
			}

			using (classlibLVDLL dll = Start()) {
				Assert.Equal(0, dll.OnOpenCache());
				Assert.Equal(2, dll.GetFrameCount());
				Assert.Equal(0, dll.OnOpen());
				Assert.NotEqual(0, dll.OnOpenCache());
			}
		}

		[Fact]
		public void ResetReopensTheModel()
		{
			using classlibLVDLL dll = StartWithModel(TwoFrames);
			dll.SetFrameNumber(1);

			Assert.Equal(0, dll.OnReadResetCache());
			Assert.Equal(2, dll.GetFrameCount());
		}

		[Fact]
		public void SaveWritesTheOpenModel()
		{
			using classlibLVDLL dll = StartWithModel(TwoFrames);

			Assert.Equal(0, dll.OnSaveCurrentModel(Path.GetFullPath("newModel.obj")));
			Assert.Equal(TwoFrames, File.ReadAllText("newModel.obj"));
		}

		[Fact]
		public void PlayMovesFromTheChosenFrameAndWraps()
		{
			using classlibLVDLL dll = StartWithModel(TwoFrames + "o frame3\nv 0 0 1\n");

			Assert.Equal(0, dll.SetFrameNumber(2));
			dll.OnPlayPause();
			dll.OnPlayPause();
			dll.OnPlayPause();
			Assert.Equal(new[] { 1, 2 }, m_frames.Select(f => f.Item1));
		}

		[Fact]
		public void UndoRedoReportsTheButtonUnavailable()
		{
			using classlibLVDLL dll = StartWithModel(TwoFrames);
			m_undoRedo.Clear();

			Assert.NotEqual(0, dll.OnUndoRedo(1));
			Assert.NotEqual(0, dll.OnUndoRedo(2));
			Assert.Equal(new[] { (1, 0), (2, 0) }, m_undoRedo.Select(u => (u.Item1, u.Item2)));
		}

		[Fact]
		public void ViewControlsReachTheEngine()
		{
			using classlibLVDLL dll = StartWithModel(TwoFrames);

			Assert.All(new Func<int>[] {
				() => dll.SetTopologyType((char)1), () => dll.SetSliderPos(0, 50),
				dll.OnRenderSkeleton, dll.OnRenderRotationaxis, dll.OnRenderSlice, dll.OnRenderSurface,
				dll.OnRenderSurfacevertex, dll.OnRenderLine, dll.OnRenderSkeletonLine, dll.OnRenderSkeletonSurfacevertex,
				() => dll.SetClipPlane(true), () => dll.SetGLViewPosition(5), () => dll.SetGLViewSpin(3),
				() => dll.SetMainWindowActive(false),
			}, call => Assert.Equal(0, call()));
		}

		// The failures that MainWindow turns into its messages, and a model that can't be read.
		[Fact]
		public void NothingToOpenFails()
		{
			using classlibLVDLL dll = Start();
			int canReadModel = 1;

			Assert.NotEqual(0, dll.OnOpen());
			Assert.NotEqual(0, dll.OnOpenCache());
			Assert.NotEqual(0, dll.OnReadResetCache());
			Assert.Equal(0, dll.GetFrameCount());
			Assert.NotEqual(0, dll.OnSelectModel(Path.GetFullPath("missing.obj"), ref canReadModel));
			Assert.Equal(0, canReadModel);
		}
	}
}
