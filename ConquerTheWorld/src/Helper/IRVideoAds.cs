/*
 * Contract to load a video, show it, then read an int through GetResult.
 */
namespace ConquerTheWorld.Helper
{
    public interface IRVideoAds
    {
        void LoadVideo();
        void ShowVideo();

        int GetResult();
    }
}
