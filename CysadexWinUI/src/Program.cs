/*
 * Runs MainForm on an STA thread after enabling visual styles and GDI text rendering, which must
 * precede creating any window.
 */
using System;
using System.Windows.Forms;

namespace Cysadex.WinUI
{
	/// <summary>
	/// 程序入口
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// 运行主窗口。
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
