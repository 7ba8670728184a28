/*
 * Punctuation kind selector; None is -1, so a default value of 0 means Dot, not None.
 */
namespace elmeTia.Utilities
{
    public enum E_WhitespaceCharacterType
    {
        None = -1,
        Dot = 0,
        QuestionMark = 1,
        ExclamationMark = 2
    }
}
