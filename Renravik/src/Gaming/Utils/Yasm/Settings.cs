/*
 * Keeps the Yasm tool's persisted options in XML-backed settings storage: the source/target folder
 * pairs, the delimiter that joins each pair, and the list view font face and size. Folder pairs
 * are stored as one setting whose values are strings made of source, delimiter and target.
 * ParseYasmFolderPairsToDict splits those strings back into a sorted map, and SaveFolderPairs
 * joins a map into them. Both read the current delimiter setting, so a pair only reads back as
 * saved while that delimiter is unchanged. CreateDefaultSettings fills in any of its keys that are
 * absent before the base class adds its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXVEVO.EnterpriseServices.Settings;

namespace Renravik.Gaming.Utils.Yasm
{
    public class Settings : SettingsUI
    {
        public Settings()
            : base(StorageType.XML)
        {

        }

        /// <summary>
        /// Key constants under which each Yasm setting is stored and looked up; they extend the UI
        /// key names, so UIFONTSIZE is reachable here as well.
        /// </summary>
        public class KeyNames : SettingsUI.UIKeyNames
        {
            internal protected KeyNames(): base()
            {
            } //*** END constructor

            //*** YASM **********
            public const string YASM_FOLDER_PAIRS = "yasmFolderPairs";
            public const string YASM_FOLDER_PAIRS_DELIMITER = "yasmFolderPairsDelimiter";
            public const string YASM_LISTVIEW_FONT_FACE = "yasmListViewFontFace";
            public const string YASM_LISTVIEW_FONT_SIZE = "yasmListViewFontSize";
        } //*** END class KeyNames

        public virtual Setting YasmFolderPairs
        {
            get { return Get(KeyNames.YASM_FOLDER_PAIRS); }
            set {Create(value); }
        } //*** END YasmFolderPairs
        public virtual string YasmFolderPairsDelimiter
        {
            get { return GetValue(KeyNames.YASM_FOLDER_PAIRS_DELIMITER); }
            set { Create(KeyNames.YASM_FOLDER_PAIRS_DELIMITER, value); }
        } //*** END property YasmFolderPairsDelimiter

        public virtual string YasmListViewFontFace
        {
            get { return GetValue(KeyNames.YASM_LISTVIEW_FONT_FACE); }
            set { Create(KeyNames.YASM_LISTVIEW_FONT_FACE, value); }
        } //*** END YasmListViewFontFace

        /// <summary>
        /// Font size is kept as text, e.g. "8", so callers must parse it themselves.
        /// </summary>
        public virtual string YasmListViewFontSize
        {
            get { return GetValue(KeyNames.YASM_LISTVIEW_FONT_SIZE); }
            set { Create(KeyNames.YASM_LISTVIEW_FONT_SIZE, value); }
        } //*** END YasmListViewFontSize

        protected internal virtual System.Collections.Generic.SortedList<string, string> ParseYasmFolderPairsToDict()
        {
            System.Collections.Generic.SortedList<string, string> folders = new System.Collections.Generic.SortedList<string, string>();
            Setting setting = null;

            if (TryGet(KeyNames.YASM_FOLDER_PAIRS, out setting))
            {
                if (string.IsNullOrEmpty(YasmFolderPairsDelimiter)) //No delimiter set, return empty collection.
                    return folders;

                string[] result;

                foreach (IXVEVO.EnterpriseServices.Settings.Value folder in setting.Values)
                {
                    // RemoveEmptyEntries drops empty pieces, so with "|" the text "C:\a||D:\b"
                    // still gives ["C:\a", "D:\b"], and a leading or trailing delimiter is
                    // absorbed the same way.
                    result = folder.Text.Split(new string[] {YasmFolderPairsDelimiter}, StringSplitOptions.RemoveEmptyEntries);

                    // An entry with no delimiter, or with one side empty, yields fewer than two
                    // parts and is skipped; parts after the second are ignored, so "a|b|c" maps a
                    // to b.
                    if (result.Length < 2)
                    {
                        continue;
                    } //*** END if
                    else
                    {
                        // SortedList.Add throws ArgumentException on a repeated key, so two stored
                        // pairs with the same source make the whole parse fail.
                        folders.Add(result[0], result[1]);
                    } //*** END else
                } //*** END foreach
            } //*** END if

            return folders;
        } //*** END function ParseYasmFolderPairsToDict

        protected internal virtual void SaveFolderPairs(System.Collections.Generic.SortedList<string, string> pairs)
        {
            Setting savedFolderPairsSetting = null;
            // Each pair becomes key, delimiter, value in the list's sorted key order; e.g.
            // ("C:\a", "D:\b") with "|" gives "C:\a|D:\b".
            System.Collections.Generic.List<IXVEVO.EnterpriseServices.Settings.Value> converted = (from p in pairs select new IXVEVO.EnterpriseServices.Settings.Value(string.Format("{0}{1}{2}", p.Key, YasmFolderPairsDelimiter, p.Value))).ToList();
            
            // When no folder pair setting exists yet, one is created from the converted values;
            // otherwise its value list is replaced outright, so stored pairs missing from the
            // argument are dropped.
            if (!TryGet(KeyNames.YASM_FOLDER_PAIRS, out savedFolderPairsSetting))
            {
                Create(KeyNames.YASM_FOLDER_PAIRS, converted, "The source and target folder pairs.");
            } //*** END if
            else
            {                
                savedFolderPairsSetting.Values.Clear();
                savedFolderPairsSetting.Values = converted;
            } //*** END else
        } //*** END SaveFolderPairs

        protected override void CreateDefaultSettings()
        {
            Setting setting = null;

            // Each check reads the out setting even when TryGet returns false, relying on it to
            // carry the key and the supplied default; only missing keys are created, so stored
            // values are kept.
            if (!TryGet(KeyNames.UIFONTSIZE, out setting, "9"))
                Create(setting.Key, setting.Value.Text, "The size of UI fonts.");

            if (!TryGet(KeyNames.YASM_FOLDER_PAIRS_DELIMITER, out setting, "|"))
                Create(setting.Key, setting.Value.Text, "The delimiter character(s) which seperate source and target folder in a pair.");

            if (!TryGet(KeyNames.YASM_LISTVIEW_FONT_FACE, out setting, "Courier New"))
                Create(setting.Key, setting.Value.Text, "The font face to use on the list view.");

            if (!TryGet(KeyNames.YASM_LISTVIEW_FONT_SIZE, out setting, "8"))
                Create(setting.Key, setting.Value.Text, "The font size to use on the list view.");

            base.CreateDefaultSettings();
        } //*** END CreateDefaultSettings
    } //*** END class Settings
} //*** END namespace
