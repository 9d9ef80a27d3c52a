// The errand enums are read by name from the Errands sheet (category, goal categories and goal
// ids), so the names must match the data; their numbers are not stored.

public enum eErrandCategory
{
	CRAFTING,
	LEARNING,
	FASHION,
	SOCIAL,
	NARRATIVE,
	NARRATIVE_TASK,
	TREASURE,
	CRACKITS,
	NULL
}

public enum eErrandGoalCategory
{
	AVATAR_ITEM,
	DORM_ITEM,
	DORM_CATEGORY,
	INVENTORY_ITEM,
	SKILL_LEVEL,
	SCHOOL_SKILL,
	FASHION_TASK,
	SOCIAL_TASK,
	TREASURE_TASK,
	NULL
}

public enum eErrandFashionId
{
	CHANGE_CLOTHES,
	CHANGE_TOP,
	CHANGE_LEGS,
	CHANGE_SKIRT,
	CHANGE_FEET,
	CHANGE_EYES,
	CHANGE_HAIR,
	CHANGE_BRACELET,
	CHANGE_WATCH,
	CHANGE_NECKLACE,
	CHANGE_GLASSES,
	VISIT_BLOOMS_DORM,
	NULL
}

public enum eErrandSocialId
{
	INVITE_FRIEND,
	LIKE_FRIEND_DORM,
	SEND_MESSAGE,
	NULL
}
