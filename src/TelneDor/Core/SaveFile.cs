using System.IO;

namespace TelneDor.Core
{
    // A text file kept in a folder (PromotionManager keeps the server's last answer under Application.persistentDataPath).
    public class SaveFile
    {
        private string _path;

        public SaveFile(string fileName, string folder)
        {
            _path = Path.Combine(folder, fileName);
        }

        public bool Exists
        {
            get { return File.Exists(_path); }
        }

        public void Delete()
        {
            File.Delete(_path);
        }

        public void Write(string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, text);
        }

        // Null when the file is not there.
        public string Read()
        {
            return Exists ? File.ReadAllText(_path) : null;
        }
    }
}
