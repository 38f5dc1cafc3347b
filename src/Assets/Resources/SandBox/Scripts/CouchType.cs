public enum CouchType
{
	BIG_RED,
	SUPER_COUCH,
	DIRTY_PIG
}
