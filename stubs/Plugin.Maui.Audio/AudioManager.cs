// Stand-in for the package Plugin.Maui.Audio. A speaker is a device: the player plays nothing.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public interface IAudioPlayer
{
    double Volume { get; set; }

    void Play();
}

public class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public IAudioPlayer CreatePlayer(Stream audioStream) => new SilentPlayer();

    sealed class SilentPlayer : IAudioPlayer
    {
        public double Volume { get; set; } = 1;

        public void Play()
        {
        }
    }
}
