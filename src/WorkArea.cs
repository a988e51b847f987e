/*
 * Reads the desktop work area, the part of the primary screen not covered by the taskbar, through
 * the Win32 SystemParametersInfo call.
 */
using System.Runtime.InteropServices;

public class WorkArea
{
    /// <summary>
    /// Sequential layout matches the Win32 RECT so the call can fill it by reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    [DllImport("user32.dll", SetLastError = true)]
    static extern bool SystemParametersInfo(
       uint uiAction,
       int uiParam,
       ref RECT pvParam,
       int fWinIni);
	
 	private const uint SPI_GETWORKAREA = 48; 

	public static RECT GetWorkAreaRect()
	{
		bool fReturn = false;
		RECT rect;
		rect = new RECT();
		fReturn = SystemParametersInfo(SPI_GETWORKAREA, Marshal.SizeOf(rect),
               ref rect, 2);
		
		return rect;
	}
}
