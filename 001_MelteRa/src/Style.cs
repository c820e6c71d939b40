namespace MelteRa
{
    class Style
    {
    }
}
