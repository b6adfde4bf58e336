/*
 * Starts the game: Main loads save data, shows the main window as a modal dialog, and saves again
 * once the window closes, reporting a failed save in a message box. GameWindow hosts the WPF scene
 * inside a fixed-size Windows Forms window through an HwndSource child.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;

namespace Moe_Dun.Game {
	
	/// <summary>
	/// アプリケーションを起動します。
	/// </summary>
	class Program {
		const string name = "萌えっとダンジョン";
		const string copyright = "(C) Example Studio 2015";
		/// <summary>
		/// Shared random source for damage, hit checks and level-up rolls.
		/// </summary>
		internal static readonly Random Random = new Random();
		
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() {
			SaveData.Load();
			MainWindow.Show();
			if (!SaveData.Save()) {
				System.Windows.MessageBox.Show("データを保存できませんでした", "エラー", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}
		
		const int windowWidth = 500;
		const int windowHeight = 400;
		
		internal sealed class GameWindow
		{
			private readonly Form form;
			internal readonly DungeonSceneDisplay Scene;

			internal GameWindow()
			{
				Form form = new Form();
				DungeonSceneDisplay scene = new DungeonSceneDisplay();
				HwndSourceParameters p = new HwndSourceParameters(null, windowWidth, windowHeight);
				HwndSource hwndSource = null;
				
				form.Text = Program.name;
				form.Icon = Icon.ExtractAssociatedIcon(typeof(Program).Assembly.Location);
				form.ClientSize = new System.Drawing.Size(windowWidth, windowHeight);
				form.FormBorderStyle = FormBorderStyle.FixedSingle;
				form.MaximizeBox = false;

				p.ParentWindow = form.Handle;
				// WS_CHILD | WS_VISIBLE, which makes the WPF surface a visible child of the form;
				// reading form.Handle above creates the native window that serves as its parent.
				p.WindowStyle = 0x40000000 | 0x10000000;
				
				hwndSource = new HwndSource(p);
    			hwndSource.RootVisual = scene;
    			this.form = form;
    			this.Scene = scene;
			}
			
			internal void Show()
			{
				// Blocks until the form closes, which is what lets Main save afterwards.
				form.ShowDialog();
			}
		}
		
		internal class DungeonSceneDisplay : DungeonScene
		{
			private readonly ActionList action;

			internal DungeonSceneDisplay()
			{
				InitializeComponent();
				Copyright.Text = Program.name + "\n" + Program.copyright;
				action = new ActionList(this);
			}
		}

		private static GameWindow mainWindow;
		
		/// <summary>
		/// Created on first access, which happens in Main's call to Show.
		/// </summary>
		internal static GameWindow MainWindow {
			get {
				if (mainWindow == null) {
					mainWindow = new GameWindow();
				}
				return mainWindow;
			}
		}
	}
}
