/*
 * Stores settings as an XML file in a per-user folder named by company and then product title.
 * Load makes sure the folder exists and adds the default settings. If there is no file, it writes
 * one and returns; otherwise it reads each setting back in. Save deletes the file and writes the
 * whole document again. CreateSettingsStore and Load share the format: a single value is the value
 * attribute, and several values are child elements named by each value's Name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
#pragma warning disable 1591 // Documentation not required for public/protected members.

namespace IXVEVO.EnterpriseServices.Settings
{
  public class SettingsXML : SettingsBase
  {
    #region Configurables
    protected const string DEFAULT_FILE_NAME = "settings.xml";
    private string _filePath;
    private string _fileName;
    #endregion
    #region Properties (4)

    public virtual string FilePath
    {
      get
      {
        return _filePath;
      }
      set
      {
        // Null becomes an empty string, so FullPath then resolves to FileName alone, relative to
        // the working directory.
        _filePath = value ?? string.Empty;
      }
    }

    public virtual string FullPath
    {
      get
      {
        // For example, FilePath "A\B" and FileName "settings.xml" give "A\B\settings.xml".
        return Path.Combine(FilePath, FileName);
      }
    }

    public string FileName
    {
      get { return _fileName ?? DEFAULT_FILE_NAME; }
      // Setting null stores an empty string, which the getter returns as is; the default name
      // appears only while the field itself is null.
      set { _fileName = value ?? string.Empty; }
    }
    #endregion Properties

    public SettingsXML()
    {
      SetDefaultPaths();
    }

    /// <summary>
    /// Takes the first non-empty of local application data, USERPROFILE and TEMP. It then appends
    /// the company and title folders, giving root\Company\Title.
    /// </summary>
    protected internal virtual void SetDefaultPaths()
    { 
      var userSpecialFolder = string.Empty;
      if (string.IsNullOrEmpty(userSpecialFolder))
      {
        userSpecialFolder = GetLocalAppDataPath();
      }
      if (string.IsNullOrEmpty(userSpecialFolder))
      {
        userSpecialFolder = GetProfilePath();
      }
      if (string.IsNullOrEmpty(userSpecialFolder))
      {
        userSpecialFolder = GetTempPath();
      }
      var settingsFileDir = Path.Combine(ProductCompany, ProductTitle);
      _filePath = Path.Combine(userSpecialFolder, settingsFileDir);
      _fileName = DEFAULT_FILE_NAME;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal virtual string GetLocalAppDataPath()
    {
      return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal virtual string GetProfilePath()
    {
      return Environment.GetEnvironmentVariable("USERPROFILE");
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal virtual string GetTempPath()
    {
      return Environment.GetEnvironmentVariable("TEMP");
    }

    protected override void CreateSettingsStore()
    {
      var rootElement = new XElement("settings");
      if (AllSettings.Count > 0)
      {
        foreach (var setting in AllSettings)
        {
          // A single-valued setting is written with its first value as an attribute; a
          // multi-string one gets a child element per value. The value's Name must be a valid XML
          // name, or XElement throws.
          if (!(setting.IsMultiString))
          {
            var element =
              new XElement("setting",
                new XAttribute("key", setting.Key),
                new XAttribute("value", setting.Values[0]),
                new XAttribute("about", setting.Description)
                );
            rootElement.Add(element);
          }
          else
          {
            var element =
              new XElement("setting", new XAttribute("key", setting.Key), new XAttribute("about", setting.Description));
            foreach (var val in setting.Values)
            {
              var valelement = new XElement(val.Name, val.Text);
              element.Add(valelement);
            }
            rootElement.Add(element);
          }
        }
      }

      // With no settings, the file still holds an empty settings element inside application.
      var doc = new XDocument(
        new XDeclaration("1.0", "utf-8", "true"),
        new XComment("This file is object serial storage for product: " + ProductTitle),
        new XElement("application", rootElement)
        );

      // XDocument.Save overwrites an existing file, but the folder must already exist; Load and
      // Save create it first.
      doc.Save(FullPath);
    }

    public override void Delete()
    {
      System.IO.File.Delete(FullPath);
    }

    public override void Load()
    {
      // Check for existence of path and files...
      if (!Directory.Exists(FilePath))
      {
        Directory.CreateDirectory(FilePath);
      }
      
      // Defaults are created before the file is read. The settings read from the file are then
      // passed through Create after them.
      CreateDefaultSettings();

      if (!File.Exists(FullPath))
      {
        // With no file yet, the current settings, mostly the defaults, are written out, and
        // nothing is read.
        CreateSettingsStore();
        return;
      }

      var doc = XDocument.Load(FullPath);
      var settingElements = doc.Elements("application")
        .Elements("settings")
        .Elements("setting");

      string key;
      string about;
      foreach (var element in settingElements)
      {
        key = element.Attribute("key").Value;
        about = element.Attribute("about").Value;
        // The shape written by CreateSettingsStore decides how to read: no child elements means
        // the value attribute, otherwise one Value per child.
        if (!(element.HasElements))
        {
          var value = element.Attribute("value").Value;
          Create(key, value, about);
        }
        else
        {
          var values = new System.Collections.Generic.List<Value>();
          foreach (var valueElement in element.Elements())
          {
            values.Add(new Value(valueElement.Name.LocalName, valueElement.Value));
          }
          Create(key, values, about);
        }        
      }
    } 

    /// <summary>
    /// Rebuilds the file from scratch instead of editing it, so settings removed from the store
    /// also disappear from disk.
    /// </summary>
    public override void Save()
    {
      if (File.Exists(FullPath))
      {
        Delete();
      }
      
      if (!Directory.Exists(FilePath))
      {
        Directory.CreateDirectory(FilePath);
      }

      CreateSettingsStore();
    }
  }
}
