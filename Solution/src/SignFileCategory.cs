namespace Solution
{
    public enum FileCategory
    {
    }

    public enum MediaCategory
    {
    }
}
