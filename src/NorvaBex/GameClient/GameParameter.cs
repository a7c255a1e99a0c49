/*
 * Holds a shared constant; being const, it is inlined wherever it is referenced.
 */
namespace NorvaBex.GameClient
{
    class GameParameter
    {
        //时间差值
        public const int TIME_DEVITAION = 28800000;

        
    }
}
