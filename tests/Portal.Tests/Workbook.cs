/*
 * Builds in-memory workbooks for upload tests. Input row r, column c becomes the 1-based cell
 * (r+1, c+1), each value stored as text. Ragged rows simply leave cells empty.
 */
using OfficeOpenXml;

namespace Portal.Tests;

public static class Workbook
{
    // A one-sheet .xlsx whose rows start at column A
    public static byte[] Of(params string[][] rows)
    {
        ExcelPackage.LicenseContext = LicenseContext.NonCommercial;
        using var package = new ExcelPackage();
        var sheet = package.Workbook.Worksheets.Add("Sheet1");
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                sheet.Cells[r + 1, c + 1].Value = rows[r][c];
        return package.GetAsByteArray();
    }
}
