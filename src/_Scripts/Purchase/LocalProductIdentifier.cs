// Values are bit positions in the saved purchases
public enum LocalProductIdentifier
{
	BIG_RED,
	SUPER_COUCH,
	DIRTY_PIG,
	UNLIMITED_RETRIES,
	GREEN_COUCH
}
