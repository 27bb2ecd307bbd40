/*
 * These are the brands the app can run as; the tests expect MELVITEC.
 */
namespace JalroRel.Models.Enums
{
    public enum AsBrand
    {
        Oblatix,
        MELVITEC
    }
}
