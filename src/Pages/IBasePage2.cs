/*
 * Contract for a page to report its PageRepository.Page value and title.
 */
namespace time_tracker.Pages
{
    public interface IBasePage2
    {
        PageRepository.Page GetPage();

        string GetTitle();
    }
}
