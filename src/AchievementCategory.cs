// The achievement menu's pages, numbered from 0.
public enum AchievementCategory
{
    PageOne,
    PageTwo,
    PageThree,
    PageFour,
    PageFive
}
