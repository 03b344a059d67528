/*
 * The languages of texts and images. The member's name is also the folder of the language's
 * images under Resources/Image.
 */
public enum LanguageID
{
    Chinese = 0,
    English = 1
}
