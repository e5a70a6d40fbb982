using System;
using System.IO;
using JalvoTo.Shared;

namespace ActivationExample
{
	/// <summary>
	/// Opens the engine's ActivationForm over a storage in the folder given as the first argument
	/// (a temporary folder by default) and prints what ShowActivationDialog returns.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			var storage = new TrialStorage { StorePath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ActivationExample") };
			var form = new ActivationForm(storage) { UserName = "SnapOptima", IsTrialMode = true };
			Console.WriteLine(form.ShowActivationDialog());
		}
	}
}
