/*
 * Holds fixed Guid values as public static fields, one per name, each parsed from its string
 * literal once, when the class is first used. Because the fields are static but not readonly,
 * assigning one anywhere changes the value seen by every later reader in the same process. The
 * shown code only defines these values and reads none of them.
 */
using System;

namespace QuareTix.Common
{
    public class DBQuareTixDefaults
    {
        /// <summary>
        /// Each literal must be a valid Guid string, or the type's static initialization throws and
        /// no field of this class can be read.
        /// </summary>
        public static Guid Company = new Guid("B6DC2FE3-ADF9-4D14-90C5-35D50C57BC29");
        public static Guid InvGridCon = new Guid("D5D275D5-0696-4E0E-89DB-7163FB31C726");
        public static Guid PvModule = new Guid("0AB537BC-ADA1-4EB7-BD1D-5B93E76BDC69");
        public static Guid CrcCertificate = new Guid("BC384401-5C48-4BB5-A6BF-5CA4E2F089C5");
        public static Guid BatInv = new Guid("3C9A3B83-668D-40CF-ABF8-AD2C34F977BA");
        public static Guid Bat = new Guid("36B7FA6F-B1C2-45F6-94D8-32FFAD011816");
        public static Guid BatSystem = new Guid("E664D9BE-501E-4957-9BE2-20B20F8823D1");
        public static Guid Generator = new Guid("3F299692-56D4-440C-83B4-01FCB5EFD265");
        public static Guid DemandTariff = new Guid("8E4B704C-2AC0-4240-BAE2-94EFD7F3EC09");
        /// <summary>
        /// The country-suffixed ProductionTariff fields are separate values, not derived from
        /// ProductionTariff.
        /// </summary>
        public static Guid ProductionTariff = new Guid("DE80DB87-F4ED-45B4-83E0-A8B33C5E9E7A");
        public static Guid ProductionTariffDE = new Guid("C7876C52-18E2-4FF4-BB78-71BACC148027");
        public static Guid ProductionTariffAUT = new Guid("8F0E2BEE-48AD-4641-9AC7-70C8334895C1");
        public static Guid ProductionTariffES = new Guid("E916DB58-5329-42A6-A2E9-13DC361A643C");
        public static Guid ProductionTariffFRA = new Guid("DCE78B9E-6C64-44AB-A411-6A0E7C869F45");
        public static Guid ProductionTariffIT = new Guid("C7DF95E4-F88F-431C-9F94-FC445B243C90");
        public static Guid ProductionTariffUK = new Guid("88502EEA-729F-4628-BBFE-403CD78AC4C6");
        public static Guid ProductionTariffUSA = new Guid("FFAED467-73FA-493B-9E59-B46B089E568C");
        /// <summary>
        /// DemandTariff and its country-suffixed fields follow the same pattern as the production
        /// tariffs above.
        /// </summary>
        public static Guid DemandTariffDE = new Guid("E6EFA757-39FC-40E8-8253-6C72E5E363DF");
        public static Guid DemandTariffAUT = new Guid("60A27FC5-27BE-46AC-9FE8-107937AC6C9A");
        public static Guid DemandTariffES = new Guid("62334DE1-EC6F-4E53-8EEE-41C405FA8975");
        public static Guid DemandTariffFRA = new Guid("8077E8DC-AF7F-4D11-9837-E7C3C8D5C902");
        public static Guid DemandTariffIT = new Guid("013A114A-CD18-4F11-ABB1-839EA6E88919");
        public static Guid DemandTariffUK = new Guid("BC2BAE1A-EDD8-4132-A0DE-BDBF78674567");
        public static Guid DemandTariffUSA = new Guid("1F2A5C8B-2DF2-4B88-B39B-3119F2095591");
        public static Guid CellType = new Guid("6B461955-3E95-49A0-B7D1-33696203C08E");
    }
}
