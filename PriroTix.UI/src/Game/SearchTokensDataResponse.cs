/*
 * Carries one page of game tokens, adding an Items list to what PagedOrderData provides.
 */
using Peltebex.Game.Models;
using PriroTix.UI.Models;
using System.Collections.Generic;

namespace PriroTix.UI.Game
{
    /// <summary>
    /// Search tokens response.
    /// </summary>
    public class SearchTokensDataResponse : PagedOrderData
    {
        public List<GameToken> Items { get; set; }
    }
}
