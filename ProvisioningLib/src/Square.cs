/*
 * Holds a board position plus an optional unit, and turns that unit's map area and type into an
 * image. The instance image methods return null for an empty square. Otherwise they pass the
 * unit's area and type to static versions, which chain from a relative path to a pack-URI bitmap
 * to a rectangle from RectCanvas. aOpacity is set to 1 on every path.
 */
using System;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using CommonLib;
using WpfGameLib;

namespace ProvisioningLib
{
    public class Square
    {
        #region Members

        /// <summary>
        /// Row and Col are only stored and printed here, never checked against any board size.
        /// </summary>
        public int					Row;
        public int					Col;
        public Unit					mUnit;

		#endregion Members

		#region Constructors

		/// <summary>
		/// Create Square showing an empty square.
		/// </summary>
		public Square()
        {
            mUnit = null;
            Row = 0;
            Col = 0;
        }

        /// <summary>
        /// Create Square.
        /// </summary>
        /// <param name="aRow">Board Row</param>
        /// <param name="aCol">Board Column</param>
        /// <param name="aUnit">aUnit</param>
        public Square(int aRow, int aCol, Unit aUnit)
        {
            // A new Unit is built from aUnit instead of keeping the caller's reference; a null
            // aUnit leaves the square empty.
            if (aUnit != null)
                mUnit = new Unit(aUnit);
            else
                mUnit = null;
            Row = aRow;
            Col = aCol;
        }

		#endregion Constructors

		#region Overrides

		public override string ToString()
        {
            // For example, an empty square at Row 2, Col 3 gives "[R2,C3] Unit=null".
            return "[R" + Row + ",C" + Col + "] Unit=" + (mUnit?.ToString() ?? "null");
        }

        public void SetHelpLines(out string aHelp1, out string aHelp2)
        {
            // On an empty square the null unit adds nothing to the text; the second help line is
            // always empty.
            aHelp1 = CoordStr() + "] " + mUnit?.ToString();
            aHelp2 = "";
        }

        public string CoordStr()
        { return ("R" + Row + ",C" + Col); }

		#endregion Overrides

		#region Images

		/// <returns>relative image path.</returns>
		public string GetImageRelPath(int aSize, out double aOpacity)
        {
            aOpacity = 1;
            if( mUnit == null)
            {
                return null;
            }
            // The static overload resets aOpacity to 1 again, so the value set above is never
            // changed.
            return GetImageRelPath(mUnit.MapArea, mUnit.UType, aSize, out aOpacity );

		}   // end of GetImageRelPath(

		public static string GetImageRelPath(Unit.Area aArea, Unit.UnitType aType, int aSize, out double aOpacity)
        {
            aOpacity = 1;
            // subType is fixed at 1, so with base name B and aSize 32 the path is
            // "Images/B1_32.png".
            int subType = 1;
			string baseName;
			baseName = Unit.GetImageBaseNameFromTypeSubType( aArea, aType );
            // A null base name means no image for this area and type; the null carries up through
            // GetSquareBitmap and GetSquareImage.
            if (baseName == null)
            {
                return null;
            }
            return ("Images/" + baseName + (subType) + "_" + aSize + ".png");
		}	// end of GetImageRelPath(



		public Rectangle GetSquareImage(int pixSize, string aTypeImgName, out double aOpacity)
        {
            // An empty square has no image, as in the instance GetImageRelPath.
            aOpacity = 1;
            if (mUnit == null)
            {
                return null;
            }
            return (GetSquareImage(mUnit.MapArea, mUnit.UType, pixSize, aTypeImgName, out aOpacity));
        }

        public BitmapImage GetSquareBitmap(int pixSize, string aTypeImgName, out double aOpacity)
        {
            aOpacity = 1;
            if (mUnit == null)
            {
                return null;
            }
            return (GetSquareBitmap(mUnit.MapArea, mUnit.UType, pixSize, aTypeImgName, out aOpacity));
        }


        /// <summary>
        /// aTypeImgName plays no part in finding the bitmap.
        /// </summary>
        public static BitmapImage GetSquareBitmap(Unit.Area aArea, Unit.UnitType aType, int pixSize, string aTypeImgName, out double aOpacity)
        {
            string aImageRelPath;
            aImageRelPath = GetImageRelPath(aArea, aType, pixSize, out aOpacity);
            if (aImageRelPath == null)
            {
                return (null);
            }
            // The pack URI resolves the relative path against the running application's resources.
            BitmapImage aBitMap = new BitmapImage(new Uri("pack://application:,,,/" + aImageRelPath));
            return (aBitMap);
        }


        public static Rectangle GetSquareImage(Unit.Area aArea, Unit.UnitType aType, int pixSize, string aTypeImgName, out double aOpacity)
        {
            BitmapImage aBm;
            aBm = GetSquareBitmap(aArea, aType, pixSize, aTypeImgName, out aOpacity);
            if (aBm == null) return (null);
            // aTypeImgName is passed as both name arguments.
            Rectangle img = RectCanvas.CreateImageRectangle(aBm, aTypeImgName, aTypeImgName);
            return (img);
        }

		#endregion Images

	}   // end of class Square
}
