// Notices for the UI to show once: DataStorage raises them when it finds a save file it cannot
// read (and starts that file afresh); whoever shows the notice clears the flag.
public static class UINotifier {
	public static bool ShowProfileCorrupted;
	public static bool ShowConfigCorrupted;
}
