/*
 * GameAttributeItem holds one game attribute: an integer id, a short name, a description, an
 * advantage flag and a chosen flag. The private fields are exposed through plain get/set
 * properties, which is what XmlSerializer reads and writes. Every constructor ends up in Reset or
 * one of the two Set overloads, so a new item is either the placeholder (-1, "unused", "unused",
 * false, false) or a field-by-field copy. BuildSample supplies the fixed sample items that Tester
 * and the list class use. Tester drives construction, copying, logging and a file round trip
 * through the IO half of this partial class.
 */
using System;
using System.Xml.Serialization;

using NLog;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
	// Defaults: Every public class needs a default constructor.

	[Serializable]
	public partial class GameAttributeItem
	{
        #region Fields

        public const string GAMETYPE_RANDOM = "random";
        public const string GAMETYPE_SELECTED = "selected";

        public static string CLASS_NAME = typeof(GameAttributeItem).ToString();
        /// <summary>
        /// Shared by both partial files: Logit writes to it, and LogitDetailToString checks the
        /// requested level against it before building any text.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// -1 marks a placeholder item, set by Reset and by BuildSample for unknown sample numbers.
        /// </summary>
        private int mId;                        // Not Nullable
		private string mShortName;
		private string mDescription;
		private bool mIsAdvantage;              // if true this is an advantage
		private bool mIsChosen;                 // if true this has been selected for game play

        #endregion // Fields

        #region PublicProperties

        /// <summary>
        /// XmlSerializer reads and writes these public properties, not the private fields, so the
        /// XML element names are IdValue, ShortNameValue and so on.
        /// </summary>
        public int IdValue
        {
            get { return mId; }
            set { mId = value; }
        }
        public string ShortNameValue
        {
            get { return mShortName; }
            set { mShortName = value; }
        }
        public string DescriptionValue
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        public bool IsAdvantageValue
        {
            get { return mIsAdvantage; }
            set { mIsAdvantage = value; }
        }
        public bool IsChosenValue
        {
            get { return mIsChosen; }
            set { mIsChosen = value; }
        }
        #endregion // PublicProperties


        #region Constructors
        /// <summary>
        /// XmlSerializer needs this constructor to build the instance it fills, so a deserialized
        /// item starts as the placeholder before its properties are set.
        /// </summary>
        public GameAttributeItem()
        {
            Reset();
        }
        /// <summary>
        /// Nothing is validated: a negative id or null strings are stored as given.
        /// </summary>
        public GameAttributeItem(int aId, string aShortName, string aDescription, bool aIsAdvantage, bool aIsChosen)
        {
            Set(aId, aShortName, aDescription, aIsAdvantage, aIsChosen);
        }
        /// <summary>
        /// The copy is independent of aItem, since strings are immutable and the rest are value
        /// types; the list's AddItem and Set depend on this. A null aItem throws
        /// NullReferenceException inside Set.
        /// </summary>
        public GameAttributeItem(GameAttributeItem aItem)
        {
            Set(aItem);
        }
        public void Reset()
        {
            mId = -1;
            mShortName = "unused";
            mDescription = "unused";
            mIsAdvantage = false;
            mIsChosen = false;
        }
        public void Set(int aId, string aShortName, string aDescription, bool aIsAdvantage, bool aIsChosen)
        {
            mId = aId;
            mShortName = aShortName;
            mDescription = aDescription;
            mIsAdvantage = aIsAdvantage;
            mIsChosen = aIsChosen;
        }
        /// <summary>
        /// Reads the private fields of aFrom directly, and a null aFrom throws. ReadFile uses this
        /// to move a deserialized temporary into the current instance.
        /// </summary>
        public void Set(GameAttributeItem aFrom)
        {
            mId = aFrom.mId;
            mShortName = aFrom.mShortName;
            mDescription = aFrom.mDescription;
            mIsAdvantage = aFrom.mIsAdvantage;
            mIsChosen = aFrom.mIsChosen;
        }
        /// <summary>
        /// Null-safe wrapper for logging a reference that may be null; the instance ToString would
        /// throw on null.
        /// </summary>
        public static string ToStringP(GameAttributeItem aValue)
        {
            if (aValue == null)
            {
                return "null";
            }
            else
            {
                return aValue.ToString();
            }
        }
        #endregion Constructors

        #region PublicMethods
        /// <summary>
        /// One-line form, also used for the LOGDOC_ONENESTED log depth; for BuildSample(1) it gives
        /// "mId=1, mShortName='aaa', mDescription='aaa', mIsAdvantage=True, mIsChosen=True".
        /// </summary>
        public override string ToString()
		{
            return "mId=" + mId.ToString() + ", mShortName='" + mShortName
                        + "', mDescription='" + mDescription + "', mIsAdvantage=" + mIsAdvantage.ToString()
                        + ", mIsChosen=" + mIsChosen.ToString();
        }
        /// <summary>
        /// Runs three stages, each in its own try/catch that logs and returns false, so true means
        /// every stage passed. It writes testGameAttribute.xml in the current directory, the same
        /// file name GameAttributeList.Tester uses, and overwrites it.
        /// </summary>
        public static bool Tester()
		{
			String fileName = "testGameAttribute.xml";

			logger.Info("");
			logger.Info("Tester:1:");
			GameAttributeItem gia1;
            GameAttributeItem gia2;
            GameAttributeItem gia3;
			try
			{
			    gia1 = new GameAttributeItem();
                gia2 = BuildSample(1);
				gia3 = new GameAttributeItem(gia2);
				// Changing the copy's id to 2 leaves gia2 at id 1, which shows the copy
				// constructor does not share state.
				gia3.IdValue = 2;
			}
			catch (Exception ex)
			{
				logger.Error("Tester: Constructor test got ex: " + ex);
				return false;
			}
			try
			{
				logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(gia2) + "]");
				logger.Info("");
                // Only LOGDOC_ONENESTED takes the one-line path in LogitDetailToString, so the
                // ONELINE call prints the multi-line block and the second call prints a single
                // line.
                gia2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.ONELINE);
                gia3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.LOGDOC_ONENESTED);
            }
			catch (Exception ex)
			{
				logger.Error("Tester: Logit test got ex: " + ex);
				return false;
			}
			try
			{
				logger.Info("");
				if (!gia2.WriteFile(fileName))
				{
					logger.Info("Tester: WriteFile(" + fileName + ") failed, returning false");
					return false;
				}
				// gia1 starts as the placeholder; after a successful read it holds gia2's values
				// (id 1, "aaa", true, true).
				if (!gia1.ReadFile(fileName))
				{
					logger.Info("Tester: Read " + fileName + " failed, returning false");
					return false;
				}
                gia1.Logit(LogLevel.Info, "", "Tester: Read " + fileName + ":", LogDocDepth.ONELINE);
			}
			catch (Exception ex)
			{
				logger.Error("Tester: Read/Write test got ex: " + ex);
				return false;
			}
			logger.Info("Tester: tests completed successfully");
			return true;
		}

        // AVAILABLE BUFFERS:
        //    1:    1,aaa,aaa,true,true
        //    2:    2,bbb,bbb,false,false
        //    3:    3,ccc,ccc,false,false
        //    other:    -1,unused,unused,false,false

        public static GameAttributeItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue + "'");
            string shortName;
            string desription;
            bool isAdvantage;
            bool isChosen;
            GameAttributeItem gia;

            // Any value other than 1, 2 or 3, including 0 and negatives, falls through to the
            // placeholder item.
            if (aValue == 1)
            {
                int id = 1;
                shortName = "aaa";
                desription = "aaa";
                isAdvantage = true;
                isChosen = true;
                gia = new GameAttributeItem(id, shortName, desription, isAdvantage, isChosen);
            }
            else if (aValue == 2)
            {
                int id = 2;
                shortName = "bbb";
                desription = "bbb";
                isAdvantage = false;
                isChosen = false;
                gia = new GameAttributeItem(id, shortName, desription, isAdvantage, isChosen);
            }
            else if (aValue == 3)
            {
                int id = 3;
                shortName = "ccc";
                desription = "ccc";
                isAdvantage = false;
                isChosen = false;
                gia = new GameAttributeItem(id, shortName, desription, isAdvantage, isChosen);
            }
            else
            {
                gia = new GameAttributeItem(-1, "unused", "unused", false, false);
            }
            return gia;
        }

        /// <summary>
        /// Overwrites the id with 2 whatever it was and always returns true;
        /// GameAttributeList.UpdateSample calls this on every item, so all ids end up as 2.
        /// </summary>
        public bool UpdateSample()
		{
			logger.Info("UpdateSample:1: mId = 2");
			mId = 2;
			return true;
		}
        #endregion // PublicMethods
    }
}
