/*
 * A path made of line segments, for FollowPath. The dogs do not follow paths yet.
 */
public class LinePath {
}
