/*
 * Recognizes text in a PNG with the tesseract command (simplified Chinese, TSV output). Tesseract
 * splits a Chinese line into several words, so the words of each line are joined into one result
 * whose centre is the centre of the line's box in image pixels. A failed run throws, and
 * cancellation ends the process.
 */
using System.Diagnostics;
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public sealed class TesseractOcrService : IOcrService
{
    public async Task<List<OcrTextResult>> RecognizeAsync(byte[] pngData, CancellationToken cancellationToken)
    {
        using var process = Process.Start(new ProcessStartInfo("tesseract", "stdin stdout -l chi_sim tsv")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        })!;
        try
        {
            var output = process.StandardOutput.ReadToEndAsync(cancellationToken);
            var error = process.StandardError.ReadToEndAsync(cancellationToken);
            await process.StandardInput.BaseStream.WriteAsync(pngData, cancellationToken);
            process.StandardInput.Close();
            await process.WaitForExitAsync(cancellationToken);
            if (process.ExitCode != 0)
                throw new InvalidOperationException("OCR识别失败: " + await error);
            return JoinLines(await output);
        }
        finally
        {
            if (!process.HasExited)
                process.Kill();
        }
    }

    /// <summary>
    /// TSV columns: level, page, block, paragraph, line, word, left, top, width, height, confidence,
    /// text; level 5 rows are words.
    /// </summary>
    private static List<OcrTextResult> JoinLines(string tsv)
    {
        return tsv.Split('\n')
            .Select(row => row.TrimEnd('\r').Split('\t'))
            .Where(cells => cells.Length >= 12 && cells[0] == "5" && !string.IsNullOrWhiteSpace(cells[11]))
            .GroupBy(cells => string.Join(",", cells[1..5]))
            .Select(words =>
            {
                var boxes = words.Select(cells => cells[6..10].Select(int.Parse).ToArray()).ToList();
                var left = boxes.Min(b => b[0]);
                var top = boxes.Min(b => b[1]);
                var right = boxes.Max(b => b[0] + b[2]);
                var bottom = boxes.Max(b => b[1] + b[3]);
                return new OcrTextResult
                {
                    Text = string.Concat(words.Select(cells => cells[11].Trim())),
                    CenterX = (left + right) / 2,
                    CenterY = (top + bottom) / 2
                };
            })
            .ToList();
    }
}
