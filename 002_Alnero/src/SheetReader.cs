using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reads the rows of a sheet saved as SpreadsheetML text, by the same scheme as ErrandDataManager,
/// InventoryManager and StylePacksManager: one cell per line, five header rows, a row taken when
/// its first cell holds a value, then exactly numCells cells in column order; an empty cell
/// (&lt;Cell/&gt;) still takes its column and reads as string.Empty. Values are XML-decoded, so
/// "&amp;#10;" is a line break. While PlayerPrefs "UseLocalSpreadsheets" exists, the data folder's
/// &lt;name&gt;.txt replaces the bundled resource; a failed read deletes the key and the resource
/// is read, as for the errands.
/// </summary>
internal static class SheetReader
{
	internal static List<string[]> ReadRows(string name, string resourcePath, int numCells)
	{
		List<string[]> rows = new List<string[]>();
		string text = null;
		if (PlayerPrefs.HasKey("UseLocalSpreadsheets"))
		{
			try
			{
				text = File.ReadAllText(Helpers.GetFileFolderPath() + name + ".txt");
			}
			catch
			{
				PlayerPrefs.DeleteKey("UseLocalSpreadsheets");
			}
		}
		if (text == null)
		{
			TextAsset asset = (TextAsset)Resources.Load(resourcePath, typeof(TextAsset));
			if (asset == null)
			{
				Utils.DebugLog(resourcePath + " file not found.");
				return rows;
			}
			text = asset.text;
		}

		StringReader reader = new StringReader(text);
		string line;
		int rowCount = 0;
		// skip the header rows, the first data row opens on the sixth "<Row" line
		while (rowCount < 6 && (line = reader.ReadLine()) != null)
		{
			if (line.IndexOf("<Row") != -1)
				rowCount++;
		}

		while ((line = reader.ReadLine()) != null)
		{
			string value = CellValue(line);
			if (value != null)
			{
				string[] cells = new string[numCells];
				cells[0] = value;
				for (int i = 1; i < numCells; i++)
				{
					cells[i] = CellValue(reader.ReadLine()) ?? string.Empty;
				}
				rows.Add(cells);
			}

			// read on to the next row, or stop at the end of the table
			while ((line = reader.ReadLine()) != null && line.IndexOf("<Row") == -1)
			{
				if (line.IndexOf("Table>") != -1)
					return rows;
			}
		}
		return rows;
	}

	/// <summary>
	/// The text between the first "&gt;" after "&gt;&lt;" and the next "&lt;", e.g. X in
	/// &lt;Cell&gt;&lt;Data ss:Type="String"&gt;X&lt;/Data&gt;&lt;/Cell&gt;; null when the line
	/// holds no value.
	/// </summary>
	static string CellValue(string line)
	{
		if (line == null)
			return null;
		int start = line.IndexOf("><");
		if (start == -1)
			return null;
		start = line.IndexOf(">", start + 2);
		if (start == -1)
			return null;
		int end = line.IndexOf("<", start);
		if (end == -1)
			return null;
		return line.Substring(start + 1, end - start - 1).Replace("&#10;", "\n").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
	}
}
