/*
 * Holds one game event: its type, side, year and season, two string arguments, an int argument,
 * display text, a completed flag and a parent event name. Copying, resetting, logging and XML
 * string and file round trips follow the same pattern as CommodityList, with ReadFile parsing
 * through FromXML and copying into this object with Set. ProcessGameEvent applies the event to
 * shared game state in Utility.Work. UPDATE_TECH sets a tech's cost from the int argument, and
 * ADD_FACTORY adds the int argument to a commodity's production. Each of these adds a colored
 * ResultLine to the caller's summary list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using NLog;

using WpfGameLib;

using CommonLib;

using LogDocDepth = WpfGameLib.IdLibrary.LogDocDepth;
using Utf8StringWriter = WpfGameLib.IdLibrary.Utf8StringWriter;

namespace ProvisioningLib
{
    [Serializable]
    public class EventItem
    {
        public static string CLASS_NAME = typeof(EventItem).ToString();

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// XmlSerializer writes enum members by name, so reordering the list changes the numbers
        /// but not the saved XML; UNKNOWN is the value Reset and UpdateSample assign.
        /// </summary>
        public enum EType { ADD_SLOT = 0, ADDCONDITIONAL, ADDOBJECTIVE, EXPOSE_SPY, MOVE_OBJECTIVE, REMOVE_OBJECTIVE,
            UPDATE_TECH, ADD_FACTORY,  UNKNOWN }

        private EType mEType;
        /// <summary>
        /// ADD_FACTORY uses this side to pick the player whose commodity changes.
        /// </summary>
        private Utility.Side mESide;
        private String mParentEvent;
        private bool mCompleted;
        private int mYear;
        private int mSeason;
        /// <summary>
        /// ProcessGameEvent uses StringArg1 as the name of the tech or commodity to look up and
        /// IntArg2 as the value to apply to it.
        /// </summary>
        private String mStringArg1;
        private String mStringArg2;
        private int mIntArg2;
        private String mText;

        public EType ETypeValue
        {
            get { return mEType; }
            set { mEType = value; }
        }
        public String ParentEventValue
        {
            get { return mParentEvent; }
            set { mParentEvent = value; }
        }
        public Utility.Side ESideValue
        {
            get { return mESide; }
            set { mESide = value; }
        }
        public bool CompletedValue
        {
            get { return mCompleted; }
            set { mCompleted = value; }
        }
        public int YearValue
        {
            get { return mYear; }
            set { mYear = value; }
        }
        public int SeasonValue
        {
            get { return mSeason; }
            set { mSeason = value; }
        }
        public String StringArg1Value
        {
            get { return mStringArg1; }
            set { mStringArg1 = value; }
        }
        public String StringArg2Value
        {
            get { return mStringArg2; }
            set { mStringArg2 = value; }
        }
        public int IntArg2Value
        {
            get { return mIntArg2; }
            set { mIntArg2 = value; }
        }
        public String TextValue
        {
            get { return mText; }
            set { mText = value; }
        }

        public EventItem()
        {
            Reset();
        }

        /// <summary>
        /// aParentEvent defaults to "", the same value Reset gives it.
        /// </summary>
        public EventItem(EType aEType, Utility.Side aESide, bool aCompleted, int aYear, int aSeason, 
            String aStringArg1, String aStringArg2, int aIntArg2, String aText, String aParentEvent = "")
        {
            Set(aEType, aESide, aCompleted, aYear, aSeason, aStringArg1, aStringArg2, aIntArg2, aText, aParentEvent);
        }
        public EventItem(EventItem aItem)
        {
            Set(aItem);
        }
        /// <summary>
        /// Defaults are an UNKNOWN type, side OTHER, year -1, season 0, empty string arguments,
        /// IntArg2 -1, text "unused" and an empty parent; the default constructor relies on this.
        /// </summary>
        public void Reset()
        {
            mEType = EType.UNKNOWN;
            mESide = Utility.Side.OTHER;
            mCompleted = false;
            mYear = -1;
            mSeason = 0;
            mStringArg1 = "";
            mStringArg2 = "";
            mIntArg2 = -1;
            mText = "unused";
            mParentEvent = "";
        }

        public void Set(EType aEType, Utility.Side aESide, bool aCompleted, int aYear, int aSeason, 
            String aStringArg1, String aStringArg2, int aIntArg2, String aText, String aParentEvent)
        {
            mEType = aEType;
            mESide = aESide;
            mCompleted = aCompleted;
            mYear = aYear;
            mSeason = aSeason;
            mStringArg1 = aStringArg1;
            mStringArg2 = aStringArg2;
            mIntArg2 = aIntArg2;
            mText = aText;
            mParentEvent = aParentEvent;
        }
        /// <summary>
        /// Copies every field one by one; the string fields share references, which is harmless
        /// because strings are immutable. aFrom must not be null, so ReadFile fails when FromXML
        /// returns null.
        /// </summary>
        public void Set(EventItem aFrom)
        {
            mEType = aFrom.mEType;
            mESide = aFrom.mESide;
            mCompleted = aFrom.mCompleted;
            mYear = aFrom.mYear;
            mSeason = aFrom.mSeason;
            mStringArg1 = aFrom.mStringArg1;
            mStringArg2 = aFrom.mStringArg2;
            mIntArg2 = aFrom.mIntArg2;
            mText = aFrom.mText;
            mParentEvent = aFrom.mParentEvent;
        }
        /// <summary>
        /// Static so a null event prints "null" instead of throwing.
        /// </summary>
        public static String ToStringP(EventItem aValue)
        {
            if (aValue == null) return "null";
            return aValue.ToString();
        }
        /// <summary>
        /// The parent event name is left out of this text.
        /// </summary>
        public override String ToString()
        {
            return "mEType=" + mEType.ToString() + ", mESide=" + mESide.ToString() + ", mCompleted=" + mCompleted.ToString() +
                ", mYear=" + mYear.ToString() + ", mSeason=" + mSeason.ToString() + 
                ", mStringArg1='" + mStringArg1 + "', mStringArg2='" + mStringArg2 + "', mIntArg2=" + mIntArg2.ToString() + 
                ", mText='" + mText + "'";
        }
        public void Logit(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
            String detail = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, detail);
        }
        /// <summary>
        /// CurObj gives a single line built from ToString; every other depth gives the same
        /// four-line block ending in "End of EventItem", so TopObj and Summary look alike. Returns
        /// "" when aLevel is not enabled for this logger.
        /// </summary>
        public String LogitDetailToString(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            String ourIndent = "    ";
            if (aDepth == LogDocDepth.CurObj)
            {
                sb.Append(aIndent + aHeader + " " + ToString());
                return sb.ToString();
            }
            sb.AppendLine(aIndent + aHeader + " EventItem (" + aDepth.ToString() + "):");
            sb.AppendLine(aIndent + ourIndent + "mEType=" + mEType.ToString() + ", mESide=" + mESide.ToString() + ", mCompleted=" + mCompleted.ToString());
            sb.AppendLine(aIndent + ourIndent + "mYear=" + mYear.ToString() + "mSeason=" + mSeason.ToString() +
                ", mStringArg1='" + mStringArg1 + "', mStringArg2='" + mStringArg2 + "', mText='" + mText + "'");
            sb.AppendLine(aIndent + ourIndent + "End of EventItem");
            return sb.ToString();
        }

        /// <summary>
        /// XmlSerializer writes the public read/write properties; failures are logged and rethrown
        /// wrapped with the message "ToXML".
        /// </summary>
        public String ToXML()
        {
            try
            {
                XmlSerializer aSerializer = new XmlSerializer(typeof(EventItem));
                using (StringWriter textWriter = new Utf8StringWriter())
                {
                    aSerializer.Serialize(textWriter, this);
                    return textWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }
        /// <summary>
        /// Leaves this object untouched and returns a new EventItem, or null when xml is null or
        /// empty; parse errors are logged and rethrown wrapped as "FromXML".
        /// </summary>
        public EventItem FromXML(String xml)
        {
            EventItem tt = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(EventItem));
                    tt = (EventItem)deserializer.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return tt;
        }

        /// <summary>
        /// Creates or overwrites the file; any exception, including one from ToXML, is logged at
        /// Info and turned into false.
        /// </summary>
        public bool WriteFile(String fileName)
        {
            try
            {
                using StreamWriter streamWriter = new StreamWriter(fileName);
                streamWriter.Write(ToXML());
                streamWriter.Close();
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// An empty file gives null from FromXML, so Set throws at once and the method returns
        /// false without changing this object.
        /// </summary>
        public bool ReadFile(String fileName)
        {
            try
            {
                using StreamReader streamReader = new StreamReader(fileName);
                String xml = streamReader.ReadToEnd();
                streamReader.Close();
                EventItem fi2 = FromXML(xml);
                Set(fi2);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exercises the constructors, ToStringP and two logging depths. It then writes item2 to
        /// testEvent.xml in the working directory, reads the file back into the default item1 and
        /// logs the result. Each failed step logs and returns false.
        /// </summary>
        public static bool Tester()
        {
            String testFile = "testEvent.xml";

            logger.Info(""); logger.Info("Tester:1:");

            EventItem item1, item2, item3;
            try
            {
                item1 = new EventItem();
                item2 = BuildSample(1);
                item3 = new EventItem(item2);
                item3.ETypeValue = EventItem.EType.ADDOBJECTIVE;
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }

            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(item2) + "]");
                logger.Info("");
                item2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.TopObj);
                item3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.CurObj);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }

            try
            {
                logger.Info("");

                if (!item2.WriteFile(testFile)) { logger.Info("Tester: WriteFile(" + testFile + ") failed, returning false"); return false; }
                if (!item1.ReadFile(testFile))
                { logger.Info("Tester: Read " + testFile + " failed, returning false"); return false; }
                item1.Logit(LogLevel.Info, "", "Tester: Read " + testFile + ":", LogDocDepth.TopObj);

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
        /// Values 1, 2 and 3 give ADDOBJECTIVE events for year 1, season 3, with IntArg2 2 and an
        /// empty StringArg2. They differ in side (WHITE, BLACK, WHITE), in the completed flag (set
        /// only for 1) and in the StringArg1 and text pair "aaa", "bbb" or "ccc". Any other value
        /// returns an item as Reset leaves it.
        /// </summary>
        public static EventItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue.ToString() + "'");
            EventItem.EType testEType = EventItem.EType.ADDOBJECTIVE;
            Utility.Side testSide;
            bool testComplete = false;
            int testYear = 1, testSeason = 3;
            String testStr1, testStr2 = "";
            int testInt2 = 2;
            String testText;
            EventItem item1;
            if (aValue == 1)
            {
                testSide = Utility.Side.WHITE;
                testComplete = true;
                testStr1 = "aaa";
                testText = "aaa";
                item1 = new EventItem(testEType, testSide, testComplete, testYear, testSeason,
                    testStr1, testStr2, testInt2, testText, "");
            }
            else if (aValue == 2)
            {
                testSide = Utility.Side.BLACK;
                testComplete = false;
                testStr1 = "bbb";
                testText = "bbb";
                item1 = new EventItem(testEType, testSide, testComplete, testYear, testSeason,
                    testStr1, testStr2, testInt2, testText, "");
            }
            else if (aValue == 3)
            {
                testSide = Utility.Side.WHITE;
                testComplete = false;
                testStr1 = "ccc";
                testText = "ccc";
                item1 = new EventItem(testEType, testSide, testComplete, testYear, testSeason,
                    testStr1, testStr2, testInt2, testText, "");
            }
            else
            {
                item1 = new EventItem();
            }
            return item1;
        }

        /// <summary>
        /// Always returns true after setting the type to UNKNOWN.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mEType = UNKNOWN");
            mEType = EventItem.EType.UNKNOWN;
            return true;
        }

        /// <summary>
        /// Always returns true, even when the named tech or commodity is missing; that case adds a
        /// red ResultLine and logs an error instead. Types other than UPDATE_TECH and ADD_FACTORY
        /// change nothing and add no message. aUpdateSupplyUc is called only after a successful
        /// UPDATE_TECH.
        /// </summary>
        public bool ProcessGameEvent(RectCanvas aCanvas, List<ResultLine> aSummaryMsgs, Action aUpdateSupplyUc)
        {
            CommodityItem ci;
            System.Drawing.Brush goodColor = System.Drawing.Brushes.DarkGreen; 
            System.Drawing.Brush badColor = System.Drawing.Brushes.Red;

            switch (mEType)
            {
                case EventItem.EType.UPDATE_TECH:
                    // Looks the tech up by StringArg1 in the shared Utility.Work.CurrentTechL, so
                    // that state must be set up before events are processed.
                    TechItem ti = Utility.Work.CurrentTechL.GetName(mStringArg1);
                    if (ti == null)
                    { aSummaryMsgs.Add(new ResultLine(TextValue + " - no " + mStringArg1, badColor, ResultBox.CenterState.Start));
                        logger.Error("EI.ProcessGameEvent: no tech '" + mStringArg1 + "'");  return true; }
                    // IntArg2 replaces the cost outright rather than adding to it, and the message
                    // names the new value through TechItem.ToProductionName.
                    ti.CostValue = mIntArg2;
                    aSummaryMsgs.Add(new ResultLine(TextValue + " - now in " + TechItem.ToProductionName(mIntArg2), goodColor, ResultBox.CenterState.Start));
                    // Runs after the cost is stored, so the callback sees the new value.
                    aUpdateSupplyUc();
                    break;

                case EventItem.EType.ADD_FACTORY:
                    // Looks the commodity up by StringArg1 on the event's side; a side with no
                    // player has no commodity.
                    ci = Utility.Work.Players.GetSide(mESide)?.CommoditiesValue.GetName(mStringArg1);
                    if (ci == null)
                    {
                        aSummaryMsgs.Add(new ResultLine(TextValue + " - no " + mStringArg1, badColor, ResultBox.CenterState.Start));
                        logger.Error("EI.ProcessGameEvent: no commodity '" + mStringArg1 + "'");  return true;
                    }
                    // Adds rather than sets: Production 4 with IntArg2 2 becomes 6, and the
                    // message ends "increased to 6". A negative IntArg2 lowers production.
                    ci.Production += mIntArg2;
                    aSummaryMsgs.Add(new ResultLine(TextValue + " - increased to " + ci.Production.ToString(), goodColor, ResultBox.CenterState.Start));
                 break;
            }
            return true; // default: continue
        }
    }
}
