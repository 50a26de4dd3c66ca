// Stand-in for NetOffice driving Microsoft Word: only the members that OfficeLib calls. No Word is
// started; a document's variables are kept in a plain file beside it (<document>.vars, name=value).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NetOffice.WordApi.Enums
{
    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }
}

namespace NetOffice.WordApi
{
    public class Shape { }

    public class Application : IDisposable
    {
        public Documents Documents { get; } = new Documents();
        public void Quit() { }
        public void Dispose() { }
    }

    public class Documents
    {
        public Document Open(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("Word could not open the document", fileName);
            return new Document(fileName);
        }
    }

    public class Document
    {
        private readonly string varFile;
        public Variables Variables { get; }

        internal Document(string fileName)
        {
            varFile = fileName + ".vars";
            Variables = new Variables();
            if (File.Exists(varFile))
                foreach (string line in File.ReadAllLines(varFile))
                {
                    int eq = line.IndexOf('=');
                    Variables.Add(line.Substring(0, eq), line.Substring(eq + 1));
                }
        }

        public void Save()
        {
            File.WriteAllLines(varFile, Variables.Items.Select(v => v.Name + "=" + v.Value));
        }

        // Changes not saved with Save() are dropped.
        public void Close(Enums.WdSaveOptions saveChanges = Enums.WdSaveOptions.wdDoNotSaveChanges) { }
    }

    public class Variables : IEnumerable
    {
        internal readonly List<Variable> Items = new List<Variable>();

        public Variable Add(string name, object value)
        {
            if (Items.Any(v => v.Name == name)) throw new InvalidOperationException("This variable already exists: " + name);
            Variable variable = new Variable(this, name, Convert.ToString(value));
            Items.Add(variable);
            return variable;
        }

        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
    }

    public class Variable
    {
        private readonly Variables owner;
        public string Name { get; }
        public string Value { get; }

        internal Variable(Variables owner, string name, string value) { this.owner = owner; Name = name; Value = value; }

        public void Delete() { owner.Items.Remove(this); }
    }
}
