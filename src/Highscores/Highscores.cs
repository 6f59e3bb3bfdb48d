using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;


namespace Highscores
{
    /// <summary>
    /// Delegate for the HighscoresChanged event.
    /// </summary>
    /// <param name="sender">
    /// Reference to the HighscoreComponent firing the event.
    /// </param>
    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);

    /// <summary>
    /// Delegate for the StorageAborted event.
    /// </summary>
    /// <param name="sender">
    /// Reference to the Highscore component firing the event.
    /// </param>
    public delegate void StorageAborted(HighscoreComponent sender);

}
