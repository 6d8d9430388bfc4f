/*
 * Turns on visual styles, default text rendering and per-monitor DPI awareness before forms start.
 */
using System.Windows.Forms;
static class ApplicationConfiguration { public static void Initialize(){Application.EnableVisualStyles();Application.SetCompatibleTextRenderingDefault(false);Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);}}
