/*
 * Serializable quest event: its type, its text, and names of image, sound and background music.
 */
using FullSerializer;

namespace QuestPlayer
{
	[fsObject]
	public class Event
	{
		public EventType type;
		public string text;
		public string image;
		public string sound;
		public string backgroundMusic;
	}
}
