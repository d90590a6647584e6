/*
 * Parses a calendar group from one record whose fields, separated by character 4, are in order
 * code, title, color and description. Later fields are ignored and missing ones leave their
 * members unset, so a two-field record sets only code and title. The group also carries a header
 * id and a checked flag that starts true and changes only through SetSelected. The copy
 * constructor takes all six values from another group.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.Calendar.Library {

    public class CalendarGroup {

        private long _headerId;
        private string _code;
        private string _title;
        private Color _colorCode;
        private string _description;
        private bool _checked;

        public CalendarGroup(int headerId, string value) {
            
            _headerId = headerId;
            _checked = true;

            string[] felts = value.Split(Convert.ToChar(4));
            
            for (int i = 0; i < felts.Count(); i++) {
                switch(i){
                    case 0:
                        _code = felts[i];
                        break;
                    case 1:
                        _title = felts[i];
                        break;
                    case 2:
                        _colorCode = new Color(felts[i]);
                        break;
                    case 3:
                        _description = felts[i];
                        break;
                }
            }

        }

        public CalendarGroup(CalendarGroup group){
            _headerId = group.HeaderId;
            _checked = group.Checked;
            _code = group.Code;
            _title = group.Title;
            _colorCode = group.ColorCode;
            _description = group.Description;
        }

        public string Code => _code;

        public Color ColorCode => _colorCode;

        public string Description => _description;

        public long HeaderId => _headerId;
        
        public bool Checked => _checked;

        public string Title => _title;

        public void SetSelected(bool selected){
            _checked = selected;
        }

    }

}
