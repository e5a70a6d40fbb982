/*
 * Names four assertion conditions: true, false, null and not null.
 */
namespace JalvoTo.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL,
    }
}
