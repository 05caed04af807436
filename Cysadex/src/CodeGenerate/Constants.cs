/*
 * Holds four generation settings: corporation, project, author and whether to emit generated
 * comments. They are read once from appSettings when the class is first used and kept for the life
 * of the process, with a built-in default for each.
 */
using System.Configuration;

namespace Cysadex.CodeGenerate
{
    public class Constants
    {
        private static string _corporation = "SampleCorp";
        private static string _project = string.Empty;
        private static string _author = "jdoe";
        private static bool _generatedComment = true;
        static Constants() {
            // AppSettingsReader throws when a key is missing, so each key is read on its own and a
            // missing key keeps only its own default.
            AppSettingsReader reader = new AppSettingsReader();
            try {
                // The default's own type is passed as the target type, so string keys are read as
                // strings and generatedComment as a bool.
                _corporation = (string)reader.GetValue("corporation", _corporation.GetType());
            } catch {
            }
            try {
                _project = (string)reader.GetValue("project", _project.GetType());
            } catch {
            }
            try {
                _author = (string)reader.GetValue("author", _author.GetType());
            } catch {
            }
            try {
                // A value that cannot be converted to bool also throws and is swallowed, leaving
                // true.
                _generatedComment = (bool)reader.GetValue("generatedComment", _generatedComment.GetType());
            } catch {
            }
        }
        public static string Corporation
        {
            get { return _corporation; }
        }
        public static string Project
        {
            get { return _project; }
        }
        public static string Author
        {
            get { return _author; }
        }
        public static bool GeneratedComment
        {
            get { return _generatedComment; }
        }
    }
}
