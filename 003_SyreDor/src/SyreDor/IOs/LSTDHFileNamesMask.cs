/*
 * Values are powers of two so file kinds combine as a bit mask; for example, LSTCategory |
 * LSTStyle is 3.
 */
namespace SyreDor.IOs
{
    enum LSTDHFileNamesMask
    {
        LSTCategory = 1,
        LSTStyle = 2,
        LSTDistance = 4,
        LSTStatus = 8,
        LSTRace = 16,
        LSTRound = 32,
        LSTStartList = 64,
        LSTCompetitor = 128,
        LSTRecords = 256,
        LSTResults = 512

    }
}
