using System.Globalization;
using System.IO;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using ZalraLix;
using ZalraLix.Export;

public class ServedPackageTests
{
    [Fact]
    public void ZipIsExtractedWithoutOverwritingAndBadFileIsRefused()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string zipPath = Path.Combine(dir, "model.zip");
        using (var zip = new ZipFile())
        {
            zip.AddEntry("model.txt", "new");
            zip.AddEntry("keep.txt", "new");
            zip.Save(zipPath);
        }
        string target = Path.Combine(dir, "out");
        Directory.CreateDirectory(target);
        File.WriteAllText(Path.Combine(target, "keep.txt"), "old");

        // Extraction writes the new entry but leaves the existing keep.txt as it was.
        Assert.True(ZipWrapper.Extract(zipPath, target));
        Assert.Equal("new", File.ReadAllText(Path.Combine(target, "model.txt")));
        Assert.Equal("old", File.ReadAllText(Path.Combine(target, "keep.txt")));
        // A file that is not a zip returns false instead of throwing.
        Assert.False(ZipWrapper.Extract(Path.Combine(target, "keep.txt"), target));
    }

    [Fact]
    public void ExcelRowsKeepNumbersAsNumbers()
    {
        var stream = new MemoryStream();
        // The invariant culture makes "1.5" read with a dot as the decimal separator.
        using (var writer = new SimpleExcelWriter(stream, CultureInfo.InvariantCulture))
        {
            writer.AddRow("Cue", "12", "1.5");
        }

        // The workbook is read only after the using block has closed the writer. The sheet name is
        // the writer's.
        ISheet sheet = new HSSFWorkbook(new MemoryStream(stream.ToArray())).GetSheet("Export");
        IRow row = sheet.GetRow(0);
        Assert.Equal("Cue", row.GetCell(0).StringCellValue);
        // Text that parses as a number becomes a numeric cell, and other text stays a string.
        Assert.Equal(12.0, row.GetCell(1).NumericCellValue);
        Assert.Equal(1.5, row.GetCell(2).NumericCellValue);
    }
}
