// Stand-in for the Upsight SDK (UpsightContentAttributes): what a shown billboard says of its content
// (the game reads none of it).
public class UpsightContentAttributes
{
}
