/*
 * Declares a contract to reset, save and restore game state.
 */
using Shared;

public interface IGameStateHandler
{
    void resetGameState();
    void saveGameState();
    void restoreGameState();
}
