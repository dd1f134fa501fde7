/// <summary>The app's runtime state: the open UI views and the UI language.</summary>
public class AppState : GlobalSingletonBehaviour<AppState>
{
    public MageAppUIViewMode uiViewMode = MageAppUIViewMode.none;

    private MageAppUILang _currentLang = MageAppUILang.none;

    /// <summary>The UI language; the settings' default until one is chosen.</summary>
    public MageAppUILang currentLang
    {
        get { return _currentLang == MageAppUILang.none ? AppSettings.instance.ui.defaultLang : _currentLang; }
        set { _currentLang = value; }
    }

    public string currentLangStr
    {
        get { return currentLang.ConvertToString(); }
    }

    /// <summary>Closes every UI view mode, as after a restart.</summary>
    public void ResetState()
    {
        uiViewMode = MageAppUIViewMode.none;
    }
}
