// Stand-in for the NReco.PdfGenerator library, which the package registry does not serve: only
// the two types and the members ZALDENO uses. It does the real conversion by running the
// wkhtmltopdf program (Debian package "wkhtmltopdf", found on PATH) on temporary files.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace NReco.PdfGenerator
{
	/// <summary>
	/// Page margins in millimetres.
	/// </summary>
	public class PageMargins
	{
		public float? Top { get; set; }
		public float? Bottom { get; set; }
		public float? Left { get; set; }
		public float? Right { get; set; }
	}

	/// <summary>
	/// Converts an HTML page to PDF. Page size and margins are in millimetres; unset ones keep
	/// wkhtmltopdf's defaults (A4, 10 mm margins).
	/// </summary>
	public class HtmlToPdfConverter
	{
		public PageMargins Margins { get; set; }
		public float? PageWidth { get; set; }
		public float? PageHeight { get; set; }

		/// <summary>
		/// The PDF of the given HTML. Resources the page names but that cannot be loaded are left
		/// out; a conversion that gives no PDF throws with wkhtmltopdf's message.
		/// </summary>
		public byte[] GeneratePdf(string htmlContent)
		{
			string TempName = Path.Combine(Path.GetTempPath(), "pdfgen-" + Guid.NewGuid().ToString("N"));
			string HtmlFile = TempName + ".html";
			string PdfFile = TempName + ".pdf";
			try
			{
				File.WriteAllText(HtmlFile, htmlContent ?? "", new UTF8Encoding(false));
				StringBuilder Args = new StringBuilder("-q --encoding utf-8 --enable-local-file-access");
				AddOption(Args, "--page-width", PageWidth);
				AddOption(Args, "--page-height", PageHeight);
				if (Margins != null)
				{
					AddOption(Args, "--margin-top", Margins.Top);
					AddOption(Args, "--margin-bottom", Margins.Bottom);
					AddOption(Args, "--margin-left", Margins.Left);
					AddOption(Args, "--margin-right", Margins.Right);
				}
				Args.Append(" \"").Append(HtmlFile).Append("\" \"").Append(PdfFile).Append('"');

				ProcessStartInfo StartInfo = new ProcessStartInfo("wkhtmltopdf", Args.ToString())
				{
					UseShellExecute = false,
					CreateNoWindow = true,
					RedirectStandardOutput = true,
					RedirectStandardError = true
				};
				string Error;
				int ExitCode;
				using (Process Converter = Process.Start(StartInfo))
				{
					var ErrorText = Converter.StandardError.ReadToEndAsync();
					var OutputText = Converter.StandardOutput.ReadToEndAsync();
					if (!Converter.WaitForExit(5 * 60 * 1000))
					{
						try { Converter.Kill(); } catch { }
						throw new Exception("wkhtmltopdf did not finish within 5 minutes.");
					}
					Converter.WaitForExit();
					Error = ErrorText.Result;
					ExitCode = Converter.ExitCode;
				}
				// wkhtmltopdf ends with code 1 when a linked resource fails to load but the PDF is
				// still written; only a missing or empty PDF is a failure.
				if (!File.Exists(PdfFile) || new FileInfo(PdfFile).Length == 0)
					throw new Exception("wkhtmltopdf failed (exit code " + ExitCode + "): " + Error.Trim());
				return File.ReadAllBytes(PdfFile);
			}
			finally
			{
				try { File.Delete(HtmlFile); } catch { }
				try { File.Delete(PdfFile); } catch { }
			}
		}

		static void AddOption(StringBuilder Args, string Name, float? Millimetres)
		{
			if (Millimetres.HasValue)
				Args.Append(' ').Append(Name).Append(' ').Append(Millimetres.Value.ToString("0.###", CultureInfo.InvariantCulture)).Append("mm");
		}
	}
}
