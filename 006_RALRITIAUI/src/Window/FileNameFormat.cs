/*
 * Loads the file-name template from the shared settings when constructed and keeps it in memory.
 * RefreshFormat rewrites it from raw text, and Save writes it back and persists the settings. Five
 * named variables map one-to-one to the indexes 0 to 4. GetVarName and GetVarIndex convert between
 * the two forms and throw for anything outside that set.
 */
using DormeLix.Presenter.Entity;
using System;

namespace RALRITIA.UI.Window
{
    public class FileNameFormat
    {
        /// <summary>
        /// Count of recognised variables. RefreshFormat loops over indexes 0 to VAR_NUM - 1, so it
        /// must match the branches of GetVarName.
        /// </summary>
        public const int VAR_NUM = 5;
        string _fileNameFormat;

        public string Format
        {
            get
            {
                return _fileNameFormat;
            }
        }

        public FileNameFormat()
        {
            _fileNameFormat = DormeLix.Presenter.Entity.NBSettings.Instance.FileNameFormat;
        }

        public string GetVarName(int varIndex)
        {
            if (varIndex == 0)
                return "图号";
            else if (varIndex == 1)
                return "图名";
            else if (varIndex == 2)
                return "子项";
            else if (varIndex == 3)
                return "图幅";
            else if (varIndex == 4)
                return "序号";
            else
                throw new ArgumentOutOfRangeException("Invalid var index.");
        }

        public int GetVarIndex(string varName)
        {
            if (varName == "图号")
                return 0;
            if (varName == "图名")
                return 1;
            if (varName == "子项")
                return 2;
            if (varName == "图幅")
                return 3;
            if (varName == "序号")
                return 4;
            throw new ArgumentOutOfRangeException("Invalid var name.");
        }

        /// <summary>
        /// Saves only what _fileNameFormat holds, so call RefreshFormat first or the originally
        /// loaded template is written back.
        /// </summary>
        public void Save()
        {
            DormeLix.Presenter.Entity.NBSettings.Instance.FileNameFormat = _fileNameFormat;
            DormeLix.Presenter.Entity.NBSettings.Instance.Save();
        }

        /// <summary>
        /// Replaces each "{name}" with its index, so a text made of the first two names in braces
        /// around a dash becomes "{0}-{1}". Unknown or unbraced names pass through unchanged.
        /// </summary>
        public void RefreshFormat(string rawText)
        {
            string refreshText = rawText;
            for (int index = 0; index < VAR_NUM; ++index)
            {
                string varName = GetVarName(index);
                refreshText = refreshText.Replace("{" + varName + "}", "{" + index + "}");
            }
            _fileNameFormat = refreshText;
        }
    }
}
