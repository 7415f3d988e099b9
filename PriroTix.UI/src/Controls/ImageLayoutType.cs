namespace PriroTix.UI.Controls
{
    /// <summary>
    /// Tile and card image layouts; each summary gives the default pixel size and grid span, e.g.
    /// CategoryTile_1x2 is 300 wide by 450 high.
    /// </summary>
    public enum ImageLayoutType
    {
        /// <summary>
        /// Default size = 450(W) x 270(H)
        /// 1x1 Layout
        /// </summary>
        Default,

        /// <summary>
        /// Default size = 150(W) x 150(H)
        /// 1x1 Layout
        /// </summary>
        CategoryTile_1x1,

        /// <summary>
        /// Default size = 300(W) x 450(H)
        /// 1x2 Layout
        /// </summary>
        CategoryTile_1x2,

        /// <summary>
        /// Default size = 450(W) x 270(H)
        /// 2x1 Layout
        /// </summary>
        CategoryTile_2x1,

        /// <summary>
        /// Default size = 450(W) x 270(H)
        /// 2x2 Layout
        /// </summary>
        CategoryBanner_Hero,

        /// <summary>
        /// Default size = 270(W) x 270(H)
        /// 1x1 Layout
        /// </summary>
        FavoriteTile,

        /// <summary>
        /// Default size = 450(W) x 330(H)
        /// 1x1 Layout
        /// </summary>
        FavoriteCard,

        /// <summary>
        /// Default size = 340(W) x 210(H)
        /// 1x1 Layout
        /// </summary>
        MealSuggestionCard,

        /// <summary>
        /// Default size = 300(W) x 210(H)
        ///  1x1 Layout
        /// </summary>
        ListTile,
    }
}
