/// <summary>
/// Holds one static, mutable int flag, AUDIO_IS_OPEN, set to 1 and shared by the whole program.
/// </summary>
public class AppSetting{

	public static int AUDIO_IS_OPEN = 1;
}
