// Garderen web service stand-in: a player as the game sends and receives it (the game's JsonPlayer).
namespace GarderenServer
{
    public class Player
    {
        public string id;
        public string name;
        public int avatarId;
        public int marketStage;
        public string countryCode;
        public int points;
        public int position;

        public Player Copy(int rank)
        {
            var copy = (Player)MemberwiseClone();
            copy.position = rank;
            return copy;
        }
    }
}
