/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace FishRacer
{
    public class PlayerManager
    {
        public PlayerManager()
        {

        }
    }
}
