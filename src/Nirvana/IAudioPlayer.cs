namespace Nirvana
{
    /// <summary>
    /// Controls one playing audio item.
    /// </summary>
    public interface IAudioPlayer
    {
        void Stop();
    }
}
