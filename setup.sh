#!/usr/bin/env bash
# Installs from Debian's packages what the build, the tests and a start of the game need,
# and restores the content builder tool (dotnet-mgcb). Run as root from the project's folder.
set -e
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y --no-install-recommends libsdl2-2.0-0 libopenal-dev libgl1-mesa-dri \
    libfreeimage-dev fonts-dejavu-core ffmpeg xvfb matchbox-window-manager xdotool imagemagick
# The content builder runs mgcb-ffprobe and mgcb-ffmpeg for the sounds.
ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
dotnet tool restore
