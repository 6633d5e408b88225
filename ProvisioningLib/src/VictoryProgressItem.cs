/*
 * A serializable record of one campaign result, holding a year, a campaign name, a result string
 * and one more integer. Instances start from sentinel values through Reset, from explicit values,
 * or as copies made through Set; ToString and LogitDetailToString render them for NLog. ToXML and
 * FromXML round-trip an instance through XmlSerializer, and WriteFile and ReadFile wrap that in a
 * file, reporting any failure as false instead of throwing. IsWarOver classifies the result string
 * against the RESULT constants, and FillHeader and FillLine turn records into fixed-width, colored
 * WPF Runs for a rich text view.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;

using CommonLib;
using WpfGameLib;

using System.Windows.Documents;
using System.Windows.Media;

namespace ProvisioningLib
{
    /*
     * VictoryProgressItem represents an entry in the list of results
     */
    [Serializable]
    public class VictoryProgressItem
    {
        /****************************************************************
        * VictoryProgressItem Constants
        ****************************************************************/
        public const string RESULT_ARMISTICE        = "Favorable Armistice";
        /// <summary>
        /// These result strings, with the one above, are matched by exact, case-sensitive equality
        /// in IsWarOver and FillLine, so editing a value changes which stored results those methods
        /// recognize.
        /// </summary>
        public const string RESULT_HARSH_ARMISTICE  = "Harsh Armistice";
        public const string RESULT_INPROGRESS       = "In Progress";
        public const string RESULT_VICTORY          = "VICTORY";
        public const string RESULT_TRAINING         = "Training";
        public const string RESULT_ADVANTAGE        = "Advantage";
        public const string RESULT_WARWIN           = "Won the War";
        public const string RESULT_INCONCLUSIVE     = "Inconclusive";
        public const string RESULT_DEFEAT           = "DEFEAT";
        public const string RESULT_WRECKAGE         = "Wreckage";

        /// <summary>
        /// Holds the namespace-qualified type name, "ProvisioningLib.VictoryProgressItem".
        /// </summary>
        public static string CLASS_NAME = typeof(VictoryProgressItem).ToString();

        /// <summary>
        /// XmlSerializer writes only public read/write members, so this static logger and the
        /// private fields below are not serialized directly; the data travels through the four
        /// Value properties.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /****************************************************************
        * VictoryProgressItem member variables
        ****************************************************************/
        private int mYear;
        private string mCampaign;
        private string mResult;
        private int mTbd;

        /****************************************************************
        * VictoryProgressItem Property definitions
        ****************************************************************/
        public int YearValue
        {
            // XmlSerializer reads and writes this property and the other three Value properties by
            // name, so renaming one changes the element names in the XML and stops files written
            // earlier from filling that value.
            get { return mYear; }
            set { mYear = value; }
        }

        public string CampaignValue
        {
            get { return mCampaign; }
            set { mCampaign = value; }
        }

        public string ResultValue
        {
            get { return mResult; }
            set { mResult = value; }
        }

        public int TbdValue
        {
            get { return mTbd; }
            set { mTbd = value; }
        }

        /****************************************************************
        * VictoryProgressItem Constructors (and reset)
        ****************************************************************/
        public VictoryProgressItem()
        {
            // XmlSerializer needs this public parameterless constructor; it runs Reset before
            // assigning properties, so any element missing from the XML keeps its sentinel value
            // (-1 or "unused").
            Reset();
        }

        public VictoryProgressItem(
            int aYear,
            string aCampaign,
            string aResult,
            int aTbd)
        {
            Set(
                aYear,
                aCampaign,
                aResult,
                aTbd);
        }

        public VictoryProgressItem(VictoryProgressItem aItem)
        {
            // Copies field by field through Set(VictoryProgressItem), so a null argument throws
            // NullReferenceException when aFrom.mYear is read.
            Set(aItem);
        }

        public void Reset()
        {
            // These sentinels match the fallback case of BuildSample, so a reset item and
            // BuildSample(0) print the same.
            mYear       = -1;
            mCampaign   = "unused";
            mResult     = "unused";
            mTbd        = -1;
        }

        public void Set(
            int aYear,
            string aCampaign,
            string aResult,
            int aTbd)
        {
            mYear       = aYear;
            mCampaign   = aCampaign;
            mResult     = aResult;
            mTbd        = aTbd;
        }

        public void Set(VictoryProgressItem aFrom)
        {
            mYear       = aFrom.mYear;
            mCampaign   = aFrom.mCampaign;
            mResult     = aFrom.mResult;
            mTbd        = aFrom.mTbd;
        }

        /************************************************************
        * VictoryProgressItem ToString functions
        ************************************************************/
        public static string ToStringP(
            VictoryProgressItem aValue)
        {
            // Null-safe wrapper: returns the text "null" instead of throwing when there is no
            // item.
            if (aValue == null)
            {
                return "null";
            }
            return aValue.ToString();
        }

        public override string ToString()
        {
            return
                "mYear=" + mYear
                + ", mCampaign='" + mCampaign + "'"
                + ", mResult='" + mResult + "'"
                + ", mTbd=" + mTbd;
        }

        /************************************************************
        * VictoryProgressItem Logit functions
        ************************************************************/
        public void Logit(
            LogLevel aLevel,
            string aIndent,
            string aHeader,
            IdLibrary.LogDocDepth aDepth)
        {
            string      xLine;

            // The detail method returns an empty string when IdLibrary.WithinLoggerLevel reports
            // false for this level, so in that case logger.Log receives "".
            xLine = LogitDetailToString(
                aLevel,
                aIndent,
                aHeader,
                aDepth);
            logger.Log(
                aLevel,
                xLine);
        }

        public string LogitDetailToString(
            LogLevel aLevel,
            string aIndent,
            string aHeader,
            IdLibrary.LogDocDepth aDepth)
        {
            StringBuilder       sb = new StringBuilder();
            // The level is checked before any formatting so that a disabled level skips building
            // the string.
            if (IdLibrary.WithinLoggerLevel(
                    logger, aLevel) == false)
            {
                return "";
            }

            // OBJECT depth gives one line with no trailing newline; every other depth gives a
            // four-line block, each line ending in a newline. For example, MINIMAL with header
            // "H", no indent and BuildSample(1) data yields "H VictoryProgressItem (MINIMAL):", "
            // mYear=1, mCampaign='aaa', mResult='aaa'", "    mTbd=1", "    End of
            // VictoryProgressItem".
            if (aDepth == IdLibrary.LogDocDepth.OBJECT)
            {
                sb.Append(
                    aIndent + aHeader + " " + ToString()
                    );
                return sb.ToString();
            }

            sb.AppendLine(
                aIndent + aHeader 
                + " VictoryProgressItem (" 
                + aDepth.ToString() 
                + "):"
                );
            sb.AppendLine(
                aIndent 
                + "    mYear=" + mYear
                + ", mCampaign='" + mCampaign + "'"
                + ", mResult='" + mResult + "'"
                );
            sb.AppendLine(
                aIndent + "    mTbd=" + mTbd
                );

            sb.AppendLine(
                aIndent
                + "    End of VictoryProgressItem"
                );

            return sb.ToString();
        }

        /************************************************************
        * VictoryProgressItem Read and Write StoryFile functions
        ************************************************************/
        public string ToXML()
        {
            try
            {
                XmlSerializer       xSerializer;

                // A new serializer is built on each call, and it emits the four public Value
                // properties.
                xSerializer = new XmlSerializer(
                    typeof(VictoryProgressItem));

                // XmlSerializer names the writer's reported Encoding in the XML declaration, which
                // is why this IdLibrary writer is used in place of a plain StringWriter.
                using (StringWriter stringWriter = 
                        new IdLibrary.Utf8StringWriter())
                {
                    xSerializer.Serialize(
                        stringWriter,
                        this
                        );

                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged, then rethrown wrapped with the message "ToXML", keeping
                // the original as InnerException; WriteFile catches it.
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception(
                    "ToXML",
                    ex);
            }
        }

        /// <summary>
        /// Although it is an instance method, it leaves this object untouched and returns a new
        /// object parsed from the text.
        /// </summary>
        public VictoryProgressItem FromXML(string xml)
        {
            XmlSerializer               mySerializer;
            VictoryProgressItem         item;

            item = null;
            // Null or empty input returns null without an exception; a caller that passes the
            // result to Set then throws NullReferenceException.
            if ((xml != null)
                && (xml.Length > 0))
            {
                try
                {
                    mySerializer = new XmlSerializer(
                        typeof(VictoryProgressItem));
                    // Malformed XML throws InvalidOperationException, which is logged and rethrown
                    // wrapped as "FromXML".
                    item = ((VictoryProgressItem)
                        mySerializer.Deserialize(
                            new StringReader(xml)));
                }
                catch (Exception ex)
                {
                    logger.Error(
                        "FromXML: Got exception '" 
                        + ex 
                        + "'");
                    throw new Exception(
                        "FromXML", 
                        ex);
                }
            }
            return item;
        }

        public bool WriteFile(string fileName)
        {
            try
            {
                using StreamWriter myWriter = new StreamWriter(
                    fileName                        
                    );
                // The StreamWriter creates the file or overwrites an existing one; an exception
                // from ToXML or from opening the file is caught below.
                myWriter.Write(ToXML());
                myWriter.Close();
            }
            catch (Exception ex)
            {
                // Failures are logged at Info level and reported to the caller only through the
                // false return value.
                logger.Info(
                    "WriteFile: Got exception '" 
                    + ex 
                    + "'");
                return false;
            }
            return true;
        }

        public bool ReadFile(string fileName)
        {
            try
            {
                string              xData;
                VictoryProgressItem    zItem;

                using StreamReader myReader = new StreamReader(
                    fileName
                    );
                // The whole file is read into memory before parsing.
                xData = myReader.ReadToEnd();
                myReader.Close();

                // An empty file makes FromXML return null, and Set(null) then throws, which the
                // catch turns into false.
                zItem = FromXML(xData);
                // The object is copied into this only after a complete parse, so a failed read
                // leaves the current values unchanged.
                Set(zItem);
            }
            catch (Exception ex)
            {
                logger.Info(
                    "ReadFile: Got exception '" 
                    + ex 
                    + "'");
                return false;
            }
            return true;
        }

        /************************************************************
        * VictoryProgressItem Tester
        ************************************************************/
        public static bool Tester()
        {
            // A relative path, so the file is created in the current working directory and
            // overwritten on each run.
            string xSampleFile = "testVictoryProgress.xml";

            logger.Info("");
            logger.Info("Tester:1:");
            VictoryProgressItem xItem01, xItem02, xItem03;
            try
            {
                xItem01 = new VictoryProgressItem();

                xItem02 = BuildSample(1);
                // xItem03 is a separate copy, so setting its year to 2 leaves xItem02 at year 1.
                xItem03 = new VictoryProgressItem(xItem02);

                xItem03.YearValue = 2;
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }

            try
            {
                logger.Info(
                    "Tester: ToStringP(fi2)=["
                    + ToStringP(xItem02) + "]");
                logger.Info("");

                xItem02.Logit(
                    LogLevel.Info, 
                    "",
                    "Tester: Logit without indent:",
                    IdLibrary.LogDocDepth.MINIMAL);
                xItem03.Logit(
                    LogLevel.Info, 
                    "   ",
                    "Tester: Logit with indent:",
                    IdLibrary.LogDocDepth.OBJECT);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }

            // ToXML test is built into WriteFile() and ReadFile() below
            try
            {
                logger.Info("");
                // xItem02 (1, "aaa", "aaa", 1) is written out, then read back into xItem01, which
                // still holds its Reset values, so a successful read changes xItem01 to xItem02's
                // values.
                if (!xItem02.WriteFile(xSampleFile))
                {
                    logger.Info(
                        "Tester: WriteFile("
                        + xSampleFile
                        + ") failed, returning false");
                    return false;
                }

                if (!xItem01.ReadFile(xSampleFile))
                {
                    logger.Info(
                        "Tester: Read " + xSampleFile
                        + " failed, returning false");
                    return false;
                }

                // The read-back values are only logged, not compared with xItem02.
                xItem01.Logit(LogLevel.Info, "",
                    "Tester: Read " + xSampleFile + ":",
                    IdLibrary.LogDocDepth.MINIMAL);
            }
            catch (Exception ex)
            {
                logger.Error(
                    "Tester: Read/Write test got ex: " + ex);
                return false;
            }

            logger.Info(
                "Tester: tests completed successfully");
            return true;
        }

        /*********************************************************
         * Paired values, for testing only
         *********************************************************/
        public static VictoryProgressItem BuildSample(int aValue)
        {
            int             sTest;
            string          cName1;
            string          cName2;
            int             tValue;
            VictoryProgressItem    x1;

            logger.Info(
                "BuildSample: aValue='" + aValue + "'");

            // Inputs 1, 2 and 3 give an item whose year and last integer both equal the input and
            // whose two strings are "aaa", "bbb" or "ccc"; BuildSample(2) yields (2, "bbb", "bbb",
            // 2). Any other input gives the Reset sentinels.
            if (aValue == 1)
            {
                tValue = 1;
                cName1 = "aaa"; 
                cName2 = "aaa";
                sTest = 1;

                x1 = new VictoryProgressItem(tValue, cName1, cName2, sTest);
            }
            else if (aValue == 2)
            {
                tValue = 2;
                cName1 = "bbb"; 
                cName2 = "bbb";
                sTest = 2;
                x1 = new VictoryProgressItem(tValue, cName1, cName2, sTest);
            }
            else if (aValue == 3)
            {
                tValue = 3;
                cName1 = "ccc"; 
                cName2 = "ccc";
                sTest = 3;
                x1 = new VictoryProgressItem(tValue, cName1, cName2, sTest);
            }
            else
            {
                x1 = new VictoryProgressItem(-1, "unused", "unused", -1);
            }
            return x1;
        }

        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mYear = 2");
            // Always sets the year to 2 and returns true, whatever the current state.
            mYear = 2;
            return true;
        }

        public bool IsWarOver()
        {
            // Exactly five results end the war: DEFEAT, Wreckage, Won the War, and the two
            // armistices. VICTORY, Advantage, In Progress, Training, Inconclusive and any other
            // string, such as "unused" or null, return false.
            return ((ResultValue == RESULT_DEFEAT)
                || (ResultValue == RESULT_WRECKAGE)
                || (ResultValue == RESULT_WARWIN)
                || (ResultValue == RESULT_ARMISTICE)
                || (ResultValue == RESULT_HARSH_ARMISTICE)
                );
        }

        /************************************************************
        * VictoryProgressItem Fill* functions for RichView (two of them)
        ************************************************************/
        public static Run FillHeader()
        {
            // The header goes through the same FormatLine widths as the data rows, so its columns
            // line up with FillLine output.
            Run xRun = new Run(
                FormatLine("YEAR", "CAMPAIGN", "RESULT"));
            xRun.Foreground = Brushes.Blue;
            return xRun;
        }

        public Run FillLine()
        {
            Run xRun = new Run(
                FormatLine(
                    mYear.ToString(), mCampaign, mResult));

            // Only the exact string "VICTORY" is green and "DEFEAT" red; every other result,
            // including "Won the War" and the armistices, is black.
            if (mResult == RESULT_VICTORY)
            {
                xRun.Foreground = Brushes.Green;
            }
            else if (mResult == RESULT_DEFEAT)
            {
                xRun.Foreground = Brushes.Red;

            }
            else
            {
                xRun.Foreground = Brushes.Black;
            }

            return xRun;
        }

        private static string FormatLine(
            string aYear,
            string aCampaign,
            string aResult
            )
        {
            // Each value is left-aligned and padded to 6, 10 and 20 characters, with two spaces
            // between columns. FormatLine("1", "aaa", "aaa") is 40 characters: "1" plus 5 spaces,
            // 2 spaces, "aaa" plus 7 spaces, 2 spaces, "aaa" plus 17 spaces. Longer values are not
            // cut and push later columns right, and the columns line up only in a fixed-width
            // font.
            return string.Format(
                "{0,-6}  {1,-10}  {2,-20}",
                aYear,
                aCampaign,
                aResult
                );
        }
    }
}
