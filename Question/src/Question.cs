/*
 * Declares the question grouping enum, with Word and Excel groups, and two question enums that
 * have no members.
 */
namespace Question
{
    /// <summary>
    /// 题目分组类型
    /// </summary>
    public enum QuestionGroupType
    {
        QGT_WORD,
        QGT_EXCEL
    }

    public enum QuestionType
    {
    }

    public enum QuestionContentType
    {
    }
}
