/* Stand-in for the two user32.dll calls that the borderless forms use to let the user drag the window
   (ReleaseCapture, then SendMessage WM_SYSCOMMAND SC_MOVE|HTCAPTION), for Mono on Linux (built as a file
   named User32.DLL beside the exe). There is no Win32 window manager to send the message to here: the
   host's window manager owns the windows, so the drag does nothing. */

int SendMessage(void *hWnd, unsigned Msg, int wParam, int lParam)
{
	return 0;
}

int ReleaseCapture(void)
{
	return 1;
}
