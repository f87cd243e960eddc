/// <summary>
/// The chosen language. PlayerData keeps the number: 2 is English, 7 Traditional Chinese.
/// </summary>
public class LanguageData {
    public LanType type;

    public enum LanType { Chinese = 1, English = 2, Spaish = 3, Japanese = 4, Russian = 5, French = 6, ChineseT = 7 }
}
