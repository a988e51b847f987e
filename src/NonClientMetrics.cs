using System.Runtime.InteropServices;

// Windows NONCLIENTMETRICS (window border and caption sizes), read with SystemParametersInfo
// like WorkArea reads the work area. Only the leading sizes are named; the fonts that follow
// are kept as raw bytes so the struct has the size Windows expects (500 bytes).
[StructLayout(LayoutKind.Sequential)]
public struct NonClientMetrics {
	public int cbSize;
	public int iBorderWidth;
	public int iScrollWidth;
	public int iScrollHeight;
	public int iCaptionWidth;
	public int iCaptionHeight;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 476)]
	public byte[] rest;

	const uint SPI_GETNONCLIENTMETRICS = 0x29;

	[DllImport("user32.dll", EntryPoint = "SystemParametersInfoW", SetLastError = true)]
	static extern bool SystemParametersInfo(uint uiAction, int uiParam, ref NonClientMetrics pvParam, int fWinIni);

	// The current metrics; all sizes 0 where Windows can't give them.
	public static NonClientMetrics GetMetrics() {
		NonClientMetrics m = new NonClientMetrics();
		m.rest = new byte[476];
		m.cbSize = Marshal.SizeOf(typeof(NonClientMetrics));
		if (!SystemParametersInfo(SPI_GETNONCLIENTMETRICS, m.cbSize, ref m, 0)) {
			m.iBorderWidth = m.iScrollWidth = m.iScrollHeight = m.iCaptionWidth = m.iCaptionHeight = 0;
		}
		return m;
	}
}
