/*
 * Names the two target forms for a Chinese character conversion.
 */
namespace EncodeMy
{
    // 字体类型：简体、繁体(EncodeRobert.SCTCConvert 的转换方向)
    public enum ConvertType
    {
        Simplified,
        Traditional
    }
}
