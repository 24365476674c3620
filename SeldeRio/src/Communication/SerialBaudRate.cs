/*
 * Lists serial baud rates; each member's value is the rate itself.
 */
namespace SeldeRio.Communication
{
    enum SerialBaudRate
    {
        S9600=9600,
        S19200=19200,
        S38400=38400,
        S57600=57600,
        S115200=115200
    }
}
