using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Wraps the exported strip JPEG in a one-page PDF next to it and opens the PDF. The page is the
/// image at the paper strips' real size: the strip images are drawn at 6 pixels per millimetre
/// (a 30-note strip, 423 pixels high, is the 70 mm paper).
/// </summary>
public class writePDF : MonoBehaviour {

	public string filenamer;      // file name without extension
	public string imagepath;      // the .jpg already written
	public string filepath;       // folder, ending in a separator
	public byte[] imagebytes;     // the same JPEG in memory; read from imagepath when empty
	public int texwidth;
	public int texheight;
	public int stripsize;
	public int numstripsinimage;

	const float PointsPerPixel = 72f / (6f * 25.4f);

	public virtual IEnumerator createPDF () {
		byte[] jpeg = imagebytes;
		if (jpeg == null || jpeg.Length == 0) jpeg = File.ReadAllBytes(imagepath);
		yield return null;

		string path = filepath + filenamer + ".pdf";
		File.WriteAllBytes(path, BuildPDF(jpeg, texwidth, texheight));
		yield return null;

		Application.OpenURL(path);
	}

	/// <summary>
	/// A PDF 1.4 file with one page the image's size in points; the image is a greyscale
	/// DCTDecode XObject that fills the page.
	/// </summary>
	static byte[] BuildPDF (byte[] jpeg, int width, int height) {
		string w = (width * PointsPerPixel).ToString("0.##", CultureInfo.InvariantCulture);
		string h = (height * PointsPerPixel).ToString("0.##", CultureInfo.InvariantCulture);
		string content = "q " + w + " 0 0 " + h + " 0 0 cm /Im1 Do Q\n";

		var pdf = new MemoryStream();
		var offsets = new long[6];
		Write(pdf, "%PDF-1.4\n");
		pdf.Write(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' }, 0, 6); // marks the file as binary
		offsets[1] = pdf.Position;
		Write(pdf, "1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
		offsets[2] = pdf.Position;
		Write(pdf, "2 0 obj\n<< /Type /Pages /Kids [3 0 R] /Count 1 >>\nendobj\n");
		offsets[3] = pdf.Position;
		Write(pdf, "3 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + w + " " + h + "]"
			+ " /Resources << /XObject << /Im1 4 0 R >> >> /Contents 5 0 R >>\nendobj\n");
		offsets[4] = pdf.Position;
		Write(pdf, "4 0 obj\n<< /Type /XObject /Subtype /Image /Width " + width + " /Height " + height
			+ " /ColorSpace /DeviceGray /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
		pdf.Write(jpeg, 0, jpeg.Length);
		Write(pdf, "\nendstream\nendobj\n");
		offsets[5] = pdf.Position;
		Write(pdf, "5 0 obj\n<< /Length " + content.Length + " >>\nstream\n" + content + "endstream\nendobj\n");

		long xref = pdf.Position;
		var table = new StringBuilder("xref\n0 6\n0000000000 65535 f \n");
		for (int i = 1; i < 6; i++) table.Append(offsets[i].ToString("D10") + " 00000 n \n");
		table.Append("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
		Write(pdf, table.ToString());
		return pdf.ToArray();
	}

	static void Write (Stream s, string text) {
		byte[] b = Encoding.ASCII.GetBytes(text);
		s.Write(b, 0, b.Length);
	}
}
