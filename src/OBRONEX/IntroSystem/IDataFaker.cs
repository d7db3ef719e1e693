/*
 * Puts scripted data in place for a tutorial step (FakeData) and puts the gamer's own back
 * (RestoreData).
 */
namespace OBRONEX.IntroSystem
{
    public interface IDataFaker
    {
        void FakeData();
        void RestoreData();
    }
}
