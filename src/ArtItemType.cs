namespace Musicart
{
    /// <summary>
    /// The kind of library folder an ArtItem stands for.
    /// </summary>
    public enum ArtItemType
    {
        Genre,
        Artist,
        Album
    }
}
