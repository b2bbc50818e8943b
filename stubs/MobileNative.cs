// Stand-in for the native share plug-in (MobileNative): no device share sheet here; it prints the
// caption that the sheet would carry with the screenshot.
using System;

public static class MobileNative
{
    public static void ShareScreenshot(string caption) => Console.WriteLine($"[Share] {caption}");
}
