// Game tuning values.
public static class Constants {
	// Each "click to speed" click on a working building takes a tenth of the job's full time off.
	public static float GET_CLICK_TO_SPEED_VALUE(float maxTime) {
		return maxTime * 0.1f;
	}
}
