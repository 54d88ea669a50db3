/*
 * Enumerations for file-open outcomes and for classifying measurement source layouts and channel
 * subtypes.
 */
namespace AldaTix
{
    public enum FileOpenResultNet { OK, FILE_OPEN_FAILED, WRONG_FILEFORMAT, forWRONG_HEADER, forNO_DATA };

    public enum MeaSourceTypeNet { PlainLayout, MeaLayout, DoubleMeaLayout, DefinedLayout, unknownSourceType };

    public enum MeaSubTypeNet
    {
        /// <summary>
        /// Setting this to -1 makes the next members 0, 1 and 2 in order.
        /// </summary>
        UnknownSubType = -1,
        ElectrodeChannels,
        AnalogChannels,
        DigitalChannels
    };
}
