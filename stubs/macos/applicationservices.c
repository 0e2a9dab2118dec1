/* Stand-in for ApplicationServices' accessibility check, part of the one macOS stand-in library: this
 * process is taken as trusted for accessibility (it may post events), as a user who granted it would have. */
int AXIsProcessTrusted(void) { return 1; }
