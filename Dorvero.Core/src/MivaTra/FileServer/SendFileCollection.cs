/*
 * Keeps a list of file names to send, ignoring repeated names on add and removing by name.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.FileServer
{
    public class SendFile
    {
        public SendFile(string file)
        {
            File = file;
        }

        public string File { get; }
    }

    public class SendFileColletion : List<SendFile>
    {
        public SendFileColletion() : 
            base()
        {

        }

        public SendFile Get(string filename)
        { return Find(x => x.File == filename); }

        public void Add(string filename)
        {
            // Returns early when the name is already present, so this method adds each name at
            // most once.
            if (Get(filename) is  object)
            {
                return;
            }

            base.Add(new SendFile(filename));
        }

        public void Remove(string filename)
        {
            SendFile lf;
            // Repeats until Get finds no match, which removes every entry with that name,
            // including repeats added through base list methods.
            do
            {
                lf = Get(filename);
                if (lf is null)
                    break;
                base.Remove(lf);
            }
            while (true);
        }
    }
}
