/*
 * Declares the Style class, which has no members.
 */
namespace MelteRa
{
    class Style
    {
    }
}
