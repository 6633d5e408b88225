using System; // for Exception et al

using System.Text;
using System.Windows.Media.TextFormatting;
using System.Xml.Serialization;
using System.IO;
using static WpfGameLib.IdLibrary;
using static ProvisioningLib.Utility;

using NLog; // for Logger, LogManager
using NLog.Config; // for LoggingConfiguration
using NLog.Targets;

namespace ProvisioningLib
{
    /// <summary>
    /// One placement entry for the map. XmlSerializer writes only the public read/write properties,
    /// so each private field reaches XML only through its matching property.
    /// </summary>
    [Serializable()]
    public class AtlantisLocSettingItem
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Static members are skipped by XmlSerializer, so this name never appears in saved XML.
        /// </summary>
        public static string CLASS_NAME = typeof(AtlantisLocSettingItem).ToString();

        /// <summary>
        /// Thie defines the type of this item: ADD or DELETE or UPGRADE
        /// </summary>
        public enum CommandType
        {
            /// <summary>
            /// Adds a new structure to the galaxy geometry
            /// </summary>
            ADD,
            /// <summary>
            /// Removes a structure from the galaxy geometry.
            /// </summary>
            DELETE,
            /// <summary>
            /// Upgrades a structure, with it's lower left corner being at Quadrant, Sector, Planet
            /// </summary>
            UPGRADE
        };

        /// <summary>
        /// This defines what types of item. 
        /// </summary>
        public enum SettingType
        {
            /// <summary>
            /// This is a industry setting - either a Terra Start, or Moon Location.
            /// </summary>
            INDUSTRY,
            /// <summary>
            /// This is a tech setting
            /// </summary>
            TECH,
            /// <summary>
            /// Anything else.
            /// </summary>
            OTHER
        };

        // Cmd,	Direction,	Industry,	Level,	SubType

        /// <summary>
        /// This item defines if I am adding an "a" to the galaxy, or perhaps deleting an "a" from the galaxy,
        /// or perhaps upgrading an "a" with higher level "a"
        /// </summary>
        public CommandType Command
        {
            get;
            set;
        }

        /// <summary>
        /// This is the face of the galxy that I am expressing.
        /// </summary>
        private Utility.Quadrant mQuadrant;
        /// <summary>
        /// The XML element names come from these property names. Renaming a property makes
        /// previously saved files load with that value left at its Reset default.
        /// </summary>
        public Utility.Quadrant QuadrantValue
        {
            get { return mQuadrant; }
            set { mQuadrant = value; }
        }

        private string mIndustry;
        public string IndustryValue
        {
            get { return mIndustry; }
            set { mIndustry = value; }
        }

        private string mSubType;
        public string SubTypeValue
        {
            get { return mSubType; }
            set { mSubType = value; }
        }

        private int mLevel;

        public int LevelValue
        {
            get { return mLevel; }
            set { mLevel = value; }
        }

        /// <summary>
        /// This indicates what is the "type" of this setting - and implies a cast to derived classes
        /// </summary>
        public SettingType Setting
        {
            get;
            set;
        }



        /// <summary>
        /// Default constructor
        /// </summary>
        public AtlantisLocSettingItem()
        {
            // Reset does not assign mSubType, so a default-built item has a null SubTypeValue.
            Reset();
        }

        /// <summary>
        /// This version of the constructor allows caller to specify the face of a side of this.
        /// </summary>
        /// <param name="aCommand"></param>
        /// <param name="aQuadrant"></param>
        /// <param name="aIndustry"></param>
        /// <param name="aLevel"></param>
        /// <param name="aSubType"></param>
        /// <param name="aSetting"></param>
        public AtlantisLocSettingItem(CommandType aCommand, Utility.Quadrant aQuadrant, string aIndustry, string aSubType, int aLevel, SettingType aSetting)
        {
            Set(aCommand, aQuadrant, aIndustry, aSubType, aLevel, aSetting);
        }               

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="aItem">From this profile item</param>
        public AtlantisLocSettingItem(AtlantisLocSettingItem aItem)
        {
            Set(aItem);
        }

        /// <summary>
        /// This returns this class to its default values
        /// </summary>
        public void Reset()
        {
            // Defaults to adding something
            Command = CommandType.ADD;
            // Defaults to starting with the Center star
            mQuadrant = Quadrant.CENTER;
            // "unused" and -1 are the default values. FindIndustry("unused") and FindLevel(-1) on
            // a list therefore match default-built items.
            mIndustry = "unused";
            mLevel = -1;
            Setting = SettingType.OTHER;
        }

        /// <summary>
        /// This method allows caller to set all member variables 
        /// </summary>
        /// <param name="aCommand"></param>
        /// <param name="aQuadrant"></param>
        /// <param name="aIndustry"></param>
        /// <param name="aLevel"></param>
        /// <param name="aSubType"></param>
        /// <param name="aSetting"></param>
        public void Set(CommandType aCommand, Utility.Quadrant aQuadrant, string aIndustry, string aSubType, int aLevel, SettingType aSetting)
        {
            Command = aCommand;
            mQuadrant = aQuadrant;
            mIndustry = aIndustry;
            mSubType = aSubType;
            mLevel = aLevel;
            Setting = aSetting;
        }

        /// <summary>
        /// This also allows caller to set the member variables, but sets using a instance of this class
        /// </summary>
        /// <param name="aFrom">This instance will have its values copied into this class.</param>
        public void Set(AtlantisLocSettingItem aFrom)
        {            
            // When aFrom is null, this first line throws before any field changes. ReadFile relies
            // on that to leave this item untouched on failure.
            this.Command = aFrom.Command;
            mQuadrant = aFrom.mQuadrant;
            mIndustry = aFrom.mIndustry;
            mLevel = aFrom.mLevel;
            mSubType = aFrom.mSubType;
            Setting = aFrom.Setting;
        }

        /// <summary>
        /// Convert this to a string, but handling the case of aValue being null.
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>
        public static string ToStringP(AtlantisLocSettingItem aValue)
        {
            if (aValue == null)
            {
                return "null";
            }
            return aValue.ToString();
        }

        /// <summary>
        /// Used to debug in the debugger visualizer.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // mSubType is not included here. Use LogitDetailToString with a depth other than NONE
            // to see it.
            return "Cmd=" + Command.ToString()
                + ", mQuadrant='" + mQuadrant.ToString()
                + "', mIndustry='" + mIndustry
                + "', mLevel=" + mLevel.ToString()
                + "', Setting=" + Setting.ToString()
                ;
        }

        /// <summary>
        /// This is a helper method to log my members.
        /// </summary>
        /// <param name="aLevel"></param>
        /// <returns></returns>
        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string ls = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, ls);
        }

        public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            // When the level is not within the logger's range, nothing is built and an empty
            // string is returned. Logit still passes that empty string to logger.Log.
            if (!WpfGameLib.IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            System.Text.StringBuilder s = new StringBuilder();

            // NONE gives a single line with no trailing newline. Every other depth gives several
            // lines, each ending in a newline, and leaves out Setting.
            if (aDepth == LogDocDepth.NONE)
            {
                s.Append(aIndent + aHeader + " " + this.ToString());
                return s.ToString();
            }


            s.AppendLine(aIndent + aHeader + " AtlantisLocSettingItem (" + aDepth.ToString() + "):");
            // In this output, the label "mDirection" holds the quadrant.
            s.AppendLine(aIndent + "    Cmd=" + this.Command.ToString()
                + ", mDirection='" + mQuadrant.ToString()
                + "', mIndustry='" + mIndustry
                + "', mLevel=" + mLevel.ToString()
                );
            // In this output, the label "mTbd" holds the subtype.
            s.AppendLine(aIndent + "    , mTbd=" + mSubType);
            s.AppendLine(aIndent + "    End of AtlantisLocSettingItem");

            return s.ToString();
        }

        /// <summary>
        /// This will convert information in this to an XML string and return the XML string.
        /// </summary>
        /// <returns></returns>
        public string ToXML()
        {
            try
            {
                // XmlSerializer needs the public parameterless constructor. Any failure is logged
                // and rethrown wrapped, with the original as InnerException.
                XmlSerializer xs = new XmlSerializer(typeof(AtlantisLocSettingItem));
                using (StringWriter sw = new Utf8StringWriter())
                {
                    xs.Serialize(sw, this);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }

        /// <summary>
        /// This will initialize this instance with the input string xml, assuming that it is XML formatted, and contains GalaxyGeometry format.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public AtlantisLocSettingItem FromXML(string xml)
        {
            AtlantisLocSettingItem instance = null;
            // Null or empty input returns null without throwing. This instance is never changed;
            // the caller must copy the result in, as ReadFile does through Set.
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(AtlantisLocSettingItem));
                    // The deserializer runs the default constructor first, so any element missing
                    // from the XML keeps its Reset value.
                    instance = (AtlantisLocSettingItem)xs.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }

            return instance;
        }

        /// <summary>
        /// This will write the current member varibles to the input fileName
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool WriteFile(string fileName)
        {
            try
            {
                // An existing file is overwritten. A relative name resolves against the current
                // working directory.
                using StreamWriter sw = new StreamWriter(fileName);

                sw.Write(ToXML());

                sw.Close();
            }
            catch (Exception ex)
            {
                // Failures are logged at Info only, and callers see them only as a false return.
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// This will load the member variables with the code in the input file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader sr = new StreamReader(fileName);

                string s = sr.ReadToEnd();
                
                sr.Close();

                // An empty file gives null here, so Set(null) throws. ReadFile then returns false
                // and this item is left unchanged.
                AtlantisLocSettingItem item = FromXML(s);

                Set(item);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Allows user to test the functionality of this object.
        /// Uses pairs of Write and Read calls to verify that the 
        /// Write worked.
        /// </summary>
        /// <returns>True if everything worked</returns>
        public static bool Tester()
        {
            // The list Tester uses the same file name, so running both testers overwrites this
            // file.
            string FILENAME = "testAtlantisLocSetting.xml";

  			logger.Info("");
			logger.Info("Tester:1:");

            AtlantisLocSettingItem fi0;
            AtlantisLocSettingItem fi2;
            AtlantisLocSettingItem fi3;

            // Start with trivial cases
            try
			{
                fi0 = new AtlantisLocSettingItem();
                fi2 = BuildSample(1);
                // fi3 is a separate copy, so changing its quadrant to NORTH leaves fi2 at
                // NORTHEAST.
                fi3 = new AtlantisLocSettingItem(fi2);
                fi3.QuadrantValue = Quadrant.NORTH;

  			}
			catch (Exception ex)
			{
                logger.Error("Tester: Constructor test got ex: " + ex);
				return false;
			}

            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(fi2) + "]");
                logger.Info("");
                fi2.Logit(NLog.LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.MAXIMUM);
                fi3.Logit(NLog.LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.NONE);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }


            try
            {
                logger.Info("");

                if (!fi2.WriteFile(FILENAME))
                {
                    logger.Info("Tester: WriteFile(" + FILENAME + ") failed, returning false");
                    return false;
                }

                // Success here only means the write and the read raised no exception. The values
                // read back are never compared with fi2.
                if (!fi0.ReadFile(FILENAME))
                {
                    logger.Info("Tester: Read " + FILENAME + " failed, returning false");
                    return false;
                }

                fi0.Logit(NLog.LogLevel.Info, "", "Tester: Read " + FILENAME + ":", LogDocDepth.MAXIMUM);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }

            logger.Info("Tester: tests completed successfully");
            return true;
        }

        /// <summary>
        /// This is a utility function to build sample for test and debug.
        /// This is exposed at the class level, since a test fixture in another assembly might want to build
        /// these things for debugging purposes.
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>
        public static AtlantisLocSettingItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue.ToString() + "'");
            CommandType cmd = CommandType.ADD;
            Quadrant quadrant;
            string industry;
            int level;
            string subType;
            SettingType setting = SettingType.OTHER;

            AtlantisLocSettingItem fi4;
            // Values 1, 2 and 3 give distinct quadrant, industry, subtype and level, for example 2
            // gives SOUTHEAST, "bbb", "bbb", 2. All three samples use ADD and OTHER.
            if (aValue == 1)
            {
                cmd = CommandType.ADD;
                quadrant = Quadrant.NORTHEAST;
                industry = "aaa";
                level = 1;
                subType = "aaa";
                fi4 = new AtlantisLocSettingItem(cmd, quadrant, industry, subType, level, setting);

            }
            else if (aValue == 2)
            {
                quadrant = Quadrant.SOUTHEAST;
                industry = "bbb";
                level = 2;
                subType = "bbb";
                fi4 = new AtlantisLocSettingItem(cmd, quadrant, industry, subType, level, setting);

            }
            else if (aValue == 3)
            {
                quadrant = Quadrant.SOUTHWEST;
                industry = "ccc";
                level = 3;
                subType = "ccc";
                fi4 = new AtlantisLocSettingItem(cmd, quadrant, industry, subType, level, setting);

            }
            else
            {
                // In this case, return garbage
                fi4 = new AtlantisLocSettingItem();
            }

            return fi4;
        }

        /// <summary>
        /// This simply changes the mQuadrant member to a hard coded value in this class.
        /// </summary>
        /// <returns></returns>
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mQuadrant = EAST");
            // This always returns true. The list's UpdateSample stops at the first false.
            this.mQuadrant = Quadrant.EAST;
            return true;
        }

        /// <summary>
        /// Used to debug in the debugger visualizer.
        /// </summary>
        /// <returns></returns>
        public string ToDescString()
        {
            return "none";
        }
}

}
