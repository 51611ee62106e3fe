/*
 * Sponsor deal outcome: in progress, failed or succeeded.
 */
namespace TFM {
    public enum SponserState {
        Progress,
        Failed,
        Succeed
    }
}
