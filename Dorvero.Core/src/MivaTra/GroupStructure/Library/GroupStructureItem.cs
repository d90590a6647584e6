/*
 * Holds one entry of a nested group structure, parsed from a tab-separated text line or built from
 * explicit values, and exposes the values read-only.
 */
using Dorvero.Core.Constants;
using System;
using System.Dynamic;

namespace Dorvero.Core.MivaTra.GroupStructure.Library
{
    public class GroupStructureItem
    {
		private int _deep;
		private string _title;
		private string _ctrl;
		private string _key;
		private int _iconId;
		private bool _selected;
        /// <summary>
        /// Leading tabs count as Deep. The rest loses its line breaks and splits on tabs into
        /// title/ctrl, key, icon id and selected flag, and parts after the fourth are ignored.
        /// Example: two tabs, Name, the code-4 character, Run(x), then tab-separated K1, 5 and 1
        /// give Deep 2, Title Name, Key K1, IconId 5 and Selected true. A null line throws.
        /// </summary>
        public GroupStructureItem(string line)
        {
			int parse = 0;
			for (parse = 0; parse < line.Length; parse++)
            {
				if (line[parse] != '\t') break;
				_deep++;
			}
			string[] arr = line.Substring(parse).Replace(Environment.NewLine, "").Split(Convert.ToChar(09));
			 for(int i = 0; i< arr.Length; i++)
            {
				switch (i)
				{
					case 0:
						// Title and ctrl are split by the control character with code 4. Without
						// it, _ctrl stays null.
						string[] ctrl = arr[i].Split(Convert.ToChar(04));
						for(int c =0; c< ctrl.Length; c++)
                        {
							switch (c)
							{
								case 0:
									_title = ctrl[c];
									break;
								case 1:
									_ctrl = ctrl[c];
									break;
							}
                        }
						break;
					case 1:
						_key = arr[i];
						break;
					case 2:
						_iconId = Functions.GetIntValue(arr[i], 0);
						break;
					case 3:
						_selected = Functions.GetIntValue(arr[i], 0) == 1 ? true : false;
						break;
				}

			}
        }
        public GroupStructureItem(int deep, string title, string ctrl, string key, int iconId, bool selected)
        {
			this._deep			= deep;
			this._title			= title;
			this._ctrl			= ctrl;
			this._key			= key;
			this._iconId		= iconId;
			this._selected		= selected;
		}

        public int Deep => _deep;
        public string Title => _title;
        /// <summary>
        /// Returns the text between the first '(' and the next ')', so Run(x) gives x. Without '('
        /// it starts at 0, and without ')' it runs to the end.
        /// </summary>
        public string Ctrl
        {
            get
            {
                if (_ctrl == null) return string.Empty;
                int start = _ctrl.IndexOf('(') + 1;
                int end = _ctrl.IndexOf(')', start) < 0 ? _ctrl.Length : _ctrl.IndexOf(')', start);
                return _ctrl.Substring(start, end - start);
            }
        }

        public string Key => _key;
        public int IconId => _iconId;
        public bool Selected => _selected;
    }
}
