namespace Musicart
{
    /// <summary>
    /// What ArtItem.FilterItem hides: items of a type, or items whose art is not missing.
    /// </summary>
    public enum ArtItemFilter
    {
        Genre,
        Artist,
        Album,
        MissingFolder,
        MissingBackdrop
    }
}
