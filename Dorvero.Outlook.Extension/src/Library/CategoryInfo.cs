/*
 * Mirrors one Outlook category, found by its full name, and keeps it in step with the namespace's
 * Categories collection. Add creates the category or, when it already exists, reapplies the stored
 * color through Update. Update and Delete act only when Exists finds the name. Each color write
 * turns the numeric ColorId into an Outlook color through GetColorById, so one id table governs
 * both creating and recoloring.
 */
using System;

namespace Dorvero.Outlook.Extension.Library
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class CategoryInfo
    {
        /// <summary>
        /// Source of the Categories collection that every lookup, add, change and removal goes
        /// through.
        /// </summary>
        private Outlook.NameSpace MAPINameSpace { get; set; }
        public string CategoryFullName { get; private set; }
        /// <summary>
        /// Numeric color id, not an Outlook color value; GetColorById translates it at each write.
        /// </summary>
        public int ColorId { get; private set; }
        public CategoryInfo(Outlook.NameSpace MAPInameSpace, string categoryFullName, int colorId)
        {
            MAPINameSpace = MAPInameSpace;
            CategoryFullName = categoryFullName;
            ColorId = colorId;
        }
        /// <summary>
        /// Changes the stored id and the Outlook color together. For a missing category neither
        /// changes, so ColorId keeps its old value.
        /// </summary>
        public void Update(int colorId)
        {
            if (!Exists) return;
            this.ColorId = colorId;
            MAPINameSpace.Categories[CategoryFullName].Color = GetColorById(colorId);
        }
        /// <summary>
        /// Calling Add on an existing category adds no duplicate; it rewrites the color from
        /// ColorId. Otherwise the collection is cast to _Categories to reach Add with three
        /// arguments, the last left as Type.Missing.
        /// </summary>
        public void Add()
        {
            if (Exists)
            {
                Update(ColorId);
            }
            else ((Microsoft.Office.Interop.Outlook._Categories) MAPINameSpace.Categories).Add(CategoryFullName, GetColorById(ColorId), Type.Missing);
        }

        public void Delete()
        {
            if (!Exists) return;
            MAPINameSpace.Categories.Remove(CategoryFullName);
        }
        /// <summary>
        /// Looks the name up in Categories and counts any non-null result as present; every
        /// mutating method checks this first.
        /// </summary>
        public bool Exists
        {
            get
            {
                var i = MAPINameSpace.Categories[CategoryFullName];

                if (i != null) return true;
                else return false;
            }
        }
        /// <summary>
        /// Ids 0 to 18 and 29 to 33 map onto named colors; ids 19 to 28, negatives and anything
        /// above 33 fall to olCategoryColorNone. For example, 14 gives green and 20 gives no color.
        /// </summary>
        private Outlook.OlCategoryColor GetColorById(int id)
        {
            switch (id)
            {
                case int i when (i == 0):
                    return Outlook.OlCategoryColor.olCategoryColorBlue;
                case int i when (i == 1):
                    return Outlook.OlCategoryColor.olCategoryColorDarkBlue;
                case int i when (i == 2):
                    return Outlook.OlCategoryColor.olCategoryColorDarkGray;
                case int i when (i == 3):
                    return Outlook.OlCategoryColor.olCategoryColorDarkGreen;
                case int i when (i == 4):
                    return Outlook.OlCategoryColor.olCategoryColorDarkMaroon;
                case int i when (i == 5):
                    return Outlook.OlCategoryColor.olCategoryColorDarkOlive;
                case int i when (i == 6):
                    return Outlook.OlCategoryColor.olCategoryColorDarkOrange;
                case int i when (i == 7):
                    return Outlook.OlCategoryColor.olCategoryColorDarkPeach;
                case int i when (i == 8):
                    return Outlook.OlCategoryColor.olCategoryColorDarkPurple;
                case int i when (i == 9):
                    return Outlook.OlCategoryColor.olCategoryColorDarkRed;
                case int i when (i == 10):
                    return Outlook.OlCategoryColor.olCategoryColorDarkSteel;
                case int i when (i == 11):
                    return Outlook.OlCategoryColor.olCategoryColorDarkTeal;
                case int i when (i == 12):
                    return Outlook.OlCategoryColor.olCategoryColorDarkYellow;
                case int i when (i == 13):
                    return Outlook.OlCategoryColor.olCategoryColorGray;
                case int i when (i == 14):
                    return Outlook.OlCategoryColor.olCategoryColorGreen;
                case int i when (i == 15):
                    return Outlook.OlCategoryColor.olCategoryColorMaroon;
                case int i when (i == 16):
                    return Outlook.OlCategoryColor.olCategoryColorOlive;
                case int i when (i == 17):
                    return Outlook.OlCategoryColor.olCategoryColorOrange;
                case int i when (i == 18):
                    return Outlook.OlCategoryColor.olCategoryColorPeach;
                case int i when (i == 29):
                    return Outlook.OlCategoryColor.olCategoryColorPurple;
                case int i when (i == 30):
                    return Outlook.OlCategoryColor.olCategoryColorRed;
                case int i when (i == 31):
                    return Outlook.OlCategoryColor.olCategoryColorSteel;
                case int i when (i == 32):
                    return Outlook.OlCategoryColor.olCategoryColorTeal;
                case int i when (i == 33):
                    return Outlook.OlCategoryColor.olCategoryColorYellow;
                default:
                    return Outlook.OlCategoryColor.olCategoryColorNone;
            }
        }
    }
}
