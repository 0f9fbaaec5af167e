namespace ixlabex
{
}
