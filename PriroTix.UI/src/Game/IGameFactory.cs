/*
 * Defines a startable game and a factory that builds its landing, menu, token and developer pages,
 * takes scanned tokens, looks up game text and mutes or unmutes audio.
 */
using Xamarin.Forms;

namespace PriroTix.UI.Game
{
    public interface IGame
    {
        void StartGame();
    }

    public interface IGameFactory
    {
        Page ViewLandingPage(string tokenId = null);

        Page ViewMenuPage();

        Page AddTokens();

        void AddTokenFromScan(string tokenId);

        string GetGameResourceString(string resource);

        Page DeveloperPage();

        void MuteAudio();

        void UnMuteAudio();
    }
}
