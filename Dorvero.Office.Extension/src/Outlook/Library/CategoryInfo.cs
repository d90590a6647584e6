/*
 * Wraps one Outlook category, named by its full name and paired with a numeric color id, and
 * applies add, update and delete operations to the Categories collection of the given MAPI
 * namespace. Each changing method first checks Exists, which looks the name up in that collection.
 * This makes removing a missing category a no-op and turns adding an existing one into a color
 * update rather than a second entry. Color ids are turned into Outlook's category color
 * enumeration only when they are written.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Drawing;

namespace Dorvero.Office.Extension.Outlook.Library
{
    public class CategoryInfo
    {
        private NameSpace MAPINameSpace { get; set; }
        public string CategoryFullName { get; private set; }
        public int ColorId { get; private set; }

        public CategoryInfo(NameSpace MAPInameSpace, string categoryFullName, int colorId)
        {
            MAPINameSpace = MAPInameSpace;
            CategoryFullName = categoryFullName;
            ColorId = colorId;
        }

        /// <summary>
        /// When the category is absent this returns early, so ColorId keeps its previous value;
        /// otherwise it stores the new id and writes the mapped color to the live category.
        /// </summary>
        public void Update(int colorId)
        {
            if (!Exists)
                return;
            ColorId = colorId;
            MAPINameSpace.Categories[CategoryFullName].Color = GetColorById(colorId);
        }

        /// <summary>
        /// If the name is already present, the stored ColorId is reapplied through Update;
        /// otherwise the category is created, with Type.Missing leaving the optional shortcut key
        /// unspecified.
        /// </summary>
        public void Add()
        {
            if (Exists)
                Update(ColorId);
            else
                MAPINameSpace.Categories.Add(CategoryFullName, GetColorById(ColorId), Type.Missing);
        }

        public void Delete()
        {
            if (!Exists)
                return;
            MAPINameSpace.Categories.Remove(CategoryFullName);
        }

        /// <summary>
        /// The lookup runs on every read rather than being cached, so it reflects changes made to
        /// the collection elsewhere; a null result counts as absent.
        /// </summary>
        public bool Exists
        {
            get
            {
                if (MAPINameSpace.Categories[CategoryFullName] != null)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Ids 0 to 23 each map to a distinct color, and 29 to 33 repeat the colors of 19 to 23, so
        /// 30 and 20 both give red. Negative ids, 24 to 28, and anything above 33 give no color.
        /// </summary>
        private OlCategoryColor GetColorById(int id)
        {
            switch (id)
            {
                case 0:
                    return OlCategoryColor.olCategoryColorBlue;
                case 1:
                    return OlCategoryColor.olCategoryColorDarkBlue;
                case 2:
                    return OlCategoryColor.olCategoryColorDarkGray;
                case 3:
                    return OlCategoryColor.olCategoryColorDarkGreen;
                case 4:
                    return OlCategoryColor.olCategoryColorDarkMaroon;
                case 5:
                    return OlCategoryColor.olCategoryColorDarkOlive;
                case 6:
                    return OlCategoryColor.olCategoryColorDarkOrange;
                case 7:
                    return OlCategoryColor.olCategoryColorDarkPeach;
                case 8:
                    return OlCategoryColor.olCategoryColorDarkPurple;
                case 9:
                    return OlCategoryColor.olCategoryColorDarkRed;
                case 10:
                    return OlCategoryColor.olCategoryColorDarkSteel;
                case 11:
                    return OlCategoryColor.olCategoryColorDarkTeal;
                case 12:
                    return OlCategoryColor.olCategoryColorDarkYellow;
                case 13:
                    return OlCategoryColor.olCategoryColorGray;
                case 14:
                    return OlCategoryColor.olCategoryColorGreen;
                case 15:
                    return OlCategoryColor.olCategoryColorMaroon;
                case 16:
                    return OlCategoryColor.olCategoryColorOlive;
                case 17:
                    return OlCategoryColor.olCategoryColorOrange;
                case 18:
                    return OlCategoryColor.olCategoryColorPeach;
                case 19:
                case 29:
                    return OlCategoryColor.olCategoryColorPurple;
                case 20:
                case 30:
                    return OlCategoryColor.olCategoryColorRed;
                case 21:
                case 31:
                    return OlCategoryColor.olCategoryColorSteel;
                case 22:
                case 32:
                    return OlCategoryColor.olCategoryColorTeal;
                case 23:
                case 33:
                    return OlCategoryColor.olCategoryColorYellow;
                default:
                    return OlCategoryColor.olCategoryColorNone;
            }
        }
    }
}
