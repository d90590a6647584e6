using Dorvero.Core.Constants;
using System;
using System.IO;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    ///     1.2.2 Path name (server path)
    ///     The PATH NAME contains the path and the UNC name for the origin of the form,
    ///     Pch-Save-Out-profiles etc. E.g.
    ///     ../pch/kmd/ (Linux env.)
    ///     \pch-share-kmd\ibm600\ (Mainframe env.)
    /// </summary>
    public class pSystem
    {
        /// <summary>
        /// contains the Pc identity after "Forms/Load".
        /// It may also be north used for different purposes like receiving info from domain, 
        /// the Loader may also read the one after keyword REXX / HOST in the assignment file.
        /// </summary>
        public string HostName { get; set; } 
        /// <summary>
        /// The system.Path allways ends with backslash \ or slash / 
        /// </summary>
        public string Path { get;private set; }

        /// <summary>
        /// Stores the path as given, with no checks.
        /// </summary>
        public pSystem(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Only swaps the separators, for example "../pch/kmd/" becomes "..\pch\kmd\".
        /// </summary>
        public string WindowsPath
        {
            get
            {
                return Path.Replace("/", "\\");
            }
        }
    }
}
