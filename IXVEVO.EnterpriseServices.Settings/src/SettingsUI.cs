/*
 * Gives a settings store named properties for the user-interface keys; each property reads with
 * GetValue and writes with Create under a fixed key. The constructors choose the storage backend,
 * either one supplied as Factory or one picked by StorageType. CreateDefaultSettings adds any
 * missing UI key with a default value and a description, and Load runs it before the base load.
 */
#pragma warning disable 0109 // The new keyword is not required.
#pragma warning disable 1591 // Documentation not required for public/protected members.

namespace IXVEVO.EnterpriseServices.Settings
{
  #pragma warning restore 0109
  public class SettingsUI : SettingsIO
  {
    // ReSharper disable MemberHidesStaticFromOuterClass
    public class UIKeyNames
    {
      /// <summary>
      /// Key strings used in the store; WINDOWPOSITON is written as it stands and maps to
      /// "windowPosition".
      /// </summary>
      public const string APPTITLE = "appTitle";
      public const string UIFONTFACE = "uiFontFace";
      public const string UIFONTSIZE = "uiFontSize";
      public const string UIFONTSIZEWARNING = "uiFontSizeWarning";
      public const string UIFONTCOLOR = "uiFontColor";
      public const string WINDOWSTATE = "windowState";
      public const string WINDOWPOSITON = "windowPosition";
    }
    // ReSharper restore MemberHidesStaticFromOuterClass

    public virtual string AppTitle
    {
      get
      {
        return GetValue(UIKeyNames.APPTITLE);
      }
      set
      {
        Create(UIKeyNames.APPTITLE, value);
      }
    }

    public virtual string UiFontFace
    {
      get
      {
        return GetValue(UIKeyNames.UIFONTFACE);
      }
      set
      {
        Create(UIKeyNames.UIFONTFACE, value);
      }
    }

    public virtual string UiFontSize
    {
      get
      {
        return GetValue(UIKeyNames.UIFONTSIZE);
      }
      set
      {
        Create(UIKeyNames.UIFONTSIZE, value);
      }
    }

    public virtual string UiFontSizeWarning
    {
      get
      {
        return GetValue(UIKeyNames.UIFONTSIZEWARNING);
      }
      set
      {
        Create(UIKeyNames.UIFONTSIZEWARNING, value);
      }
    }

    public virtual string UiFontColor
    {
      get
      {
        return GetValue(UIKeyNames.UIFONTCOLOR);
      }
      set
      {
        Create(UIKeyNames.UIFONTCOLOR, value);
      }
    }

    public virtual string WindowState
    {
      get
      {
        return GetValue(UIKeyNames.WINDOWSTATE);
      }
      set
      {
        Create(UIKeyNames.WINDOWSTATE, value);
      }
    }

    public virtual string WindowPosition
    {
      get
      {
        return GetValue(UIKeyNames.WINDOWPOSITON);
      }
      set
      {
        Create(UIKeyNames.WINDOWPOSITON, value);
      }
    }

    #region Constructors (2)
    /// <summary>
    /// Uses the given backend as is, even if it is null.
    /// </summary>
    public SettingsUI(SettingsBase factory)
    {
      Factory = factory;
    }

    public SettingsUI(StorageType storageType)
    {
      switch (storageType)
      {
        case StorageType.REGISTRY:
          Factory = new SettingsRegistry();
          break;
        case StorageType.XML:
          Factory = new SettingsXML();
          break;
        // Any StorageType other than REGISTRY, including unknown values, ends up with XML storage.
        default:
          Factory = new SettingsXML();
          break;
      }
    }

    #endregion  Constructors

    public override void Load()
    {
      CreateDefaultSettings();

      base.Load();
    }

    /// <summary>
    /// For each UI key, TryGet is called with a default; on a false return the out setting's key
    /// and value are used to create the entry with a description, so the code depends on TryGet
    /// returning a filled setting in that case. The title default is built as "ProductTitle
    /// (ProductCompany)". The window position and state get no default.
    /// </summary>
    protected internal virtual void CreateDefaultSettings()
    {
      Setting setting = null;
      if (!TryGet(UIKeyNames.APPTITLE, out setting, string.Format("{0} ({1})", ProductTitle, ProductCompany)))
      {
        Create(setting.Key, setting.Value.Text, "The title of the main application form.");
      }

      if (!TryGet(UIKeyNames.UIFONTCOLOR, out setting, "Black"))
      {
        Create(setting.Key, setting.Value.Text, "The font color the application should implement.");
      }

      if (!TryGet(UIKeyNames.UIFONTFACE, out setting, "Arial"))
      {
        Create(setting.Key, setting.Value.Text, "The font-face the application should implement.");
      }

      if (!TryGet(UIKeyNames.UIFONTSIZE, out setting, "8"))
      {
        Create(setting.Key, setting.Value.Text, "The size of the form fonts.");
      }

      if (!TryGet(UIKeyNames.UIFONTSIZEWARNING, out setting, "18"))
      {
        Create(setting.Key, setting.Value.Text, "Display a Warning when chosen font size exceeds this value.");
      }

      if (!TryGet(UIKeyNames.WINDOWPOSITON, out setting))
      {
        Create(setting.Key, setting.Value.Text, "The last known window position - W,H,X,Y");
      }

      if (!TryGet(UIKeyNames.WINDOWSTATE, out setting))
      {
        Create(setting.Key, setting.Value.Text, "The last known window state - minimized or maximized.");
      }

    }

  }
}
