/*
 * Names the three meal times in day order: breakfast, lunch and dinner.
 */
namespace PriroTix.UI.Controls
{
    public enum MealTimeTypes
    {
        Breakfast,
        Lunch,
        Dinner
    }
}
